// Stand-in for the game (namespace RoR2), the host program that loads the mod, which is not
// rebuilt: the pickup catalog, a run with its drop lists and its start event, and the crafting
// catalog, as plain data.
using System;
using System.Collections.Generic;

namespace RoR2
{
    public struct PickupIndex
    {
        public int value;

        public PickupIndex(int value) { this.value = value; }
    }

    public class PickupDef
    {
        public string internalName;
    }

    public static class PickupCatalog
    {
        public static List<PickupDef> pickupDefs = new List<PickupDef>();

        /// <summary>
        /// value is -1 when no pickup has that name.
        /// </summary>
        public static PickupIndex FindPickupIndex(string name) => new PickupIndex(pickupDefs.FindIndex(pickupDef => pickupDef.internalName == name));

        public static PickupDef GetPickupDef(PickupIndex pickupIndex) => pickupDefs[pickupIndex.value];
    }

    public class Run : UnityEngine.MonoBehaviour
    {
        public static event Action<Run> onRunStartGlobal;

        public List<PickupIndex> availableTier1DropList, availableTier2DropList, availableTier3DropList,
            availableBossDropList, availableEquipmentDropList;

        public void Start() => onRunStartGlobal?.Invoke(this);
    }

    public class CraftableDef
    {
        public PickupIndex ingredient1, ingredient2, result;
        public int resultCount;
    }

    public static class CraftableCatalog
    {
        public static List<CraftableDef> craftableDefs = new List<CraftableDef>();
    }
}
