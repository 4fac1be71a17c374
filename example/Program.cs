// The start: does the mod loader's and the game's part, starts one run as its host and prints the
// crafting catalog. Tests load the mod through these same steps.
using BepInEx;
using BepInEx.Bootstrap;
using RiskOfOptions;
using RoR2;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;

public static class Host
{
    public static List<PickupIndex> white, green, red, yellow, orange, scrap;

    /// <summary>
    /// Creates the plugin and calls its Awake as the engine does, then fills the pickup catalog
    /// and makes this machine the host.
    /// </summary>
    public static void Load(bool riskOfOptions)
    {
        if (riskOfOptions) Chainloader.PluginInfos["com.rune580.riskofoptions"] = new PluginInfo();
        new RandomRecipes.RandomRecipes().Awake();

        white = AddPickups("ItemIndex.White1", "ItemIndex.White2", "ItemIndex.White3");
        green = AddPickups("ItemIndex.Green1", "ItemIndex.Green2", "ItemIndex.Green3");
        red = AddPickups("ItemIndex.Red1", "ItemIndex.Red2");
        yellow = AddPickups("ItemIndex.Yellow1", "ItemIndex.Yellow2");
        orange = AddPickups("EquipmentIndex.Orange1", "EquipmentIndex.Orange2");
        scrap = AddPickups("ItemIndex.ScrapWhite", "ItemIndex.ScrapGreen", "ItemIndex.ScrapRed", "ItemIndex.ScrapYellow");
        NetworkServer.active = true;
    }

    private static List<PickupIndex> AddPickups(params string[] names)
    {
        PickupCatalog.pickupDefs.AddRange(names.Select(name => new PickupDef { internalName = name }));
        return names.Select(PickupCatalog.FindPickupIndex).ToList();
    }

    /// <summary>
    /// A run in which every item but the scraps drops.
    /// </summary>
    public static Run NewRun() => new Run
    {
        availableTier1DropList = white.ToList(),
        availableTier2DropList = green.ToList(),
        availableTier3DropList = red.ToList(),
        availableBossDropList = yellow.ToList(),
        availableEquipmentDropList = orange.ToList()
    };

    private static string Name(PickupIndex pickupIndex) => PickupCatalog.GetPickupDef(pickupIndex).internalName;

    public static void Main(string[] args)
    {
        bool riskOfOptions = args.Contains("--riskofoptions");
        Load(riskOfOptions);
        NewRun().Start();

        Console.WriteLine("Crafting catalog: " + CraftableCatalog.craftableDefs.Count + " recipes");
        foreach (CraftableDef craftableDef in CraftableCatalog.craftableDefs)
        {
            Console.WriteLine("  " + Name(craftableDef.ingredient1) + " + " + Name(craftableDef.ingredient2) + " = " + craftableDef.resultCount + " x " + Name(craftableDef.result));
        }

        if (riskOfOptions)
        {
            Console.WriteLine("RiskOfOptions menu: \"" + ModSettingsManager.description + "\", icon \"" + ModSettingsManager.icon?.name + "\"");
            foreach (var option in ModSettingsManager.options)
            {
                Console.WriteLine("  " + option.GetType().Name + ": " + option.entry.Key + " = " + option.entry.BoxedValue);
            }
        }
    }
}
