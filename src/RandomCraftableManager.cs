using R2API.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RandomRecipes
{
    /// <summary>
    /// The host draws the random recipes at the start of each run and sends them to every client.
    /// Each client then puts them in the crafting catalog in place of the previous run's.
    /// </summary>
    public static class RandomCraftableManager
    {
        /// <summary>
        /// Sent as its int value, so the order of the values must stay the same on every client.
        /// </summary>
        public enum RecipeType
        {
            WhitesToGreen,
            GreensToRed,
            GreensToYellow,
            LessersToOrange,
            GreenAndWhiteToGreen,
            GreensToGreen,
            ScrapAndGreenTo2White,
            ScrapAndRedTo4White,
            OrangeAndLesserToRed,
            OrangeAndLesserToYellow
        }

        public static int numRandomCraftables = 0;
        /// <summary>
        /// Filled by Options.OnLoadFinished. A type's chance is its weight over the sum of weights.
        /// </summary>
        public static Dictionary<RecipeType, float> recipeTypeWeights = new Dictionary<RecipeType, float>();

        /// <summary>
        /// Recipes per SyncSendRecipes message, so that thousands of recipes never make one huge
        /// message.
        /// </summary>
        public const int recipesPerMessage = 100;

        private static readonly Random random = new Random();
        private static List<CraftableDef> randomCraftableDefs = new List<CraftableDef>();

        /// <summary>
        /// Host side. Draws numRandomCraftables recipes from the run's available items, sends them
        /// in batches and then the message that makes every client add them. A type whose items the
        /// run lacks gives no recipe.
        /// </summary>
        public static void ServerRandomizeCraftables(Run run)
        {
            var recipeTypes = new List<int>();
            var ingredient1s = new List<int>();
            var ingredient2s = new List<int>();
            var results = new List<int>();
            Dictionary<RecipeType, List<PickupIndex>[]> tiersOfType = GetTiers(run);

            for (int i = 0; i < numRandomCraftables; i++)
            {
                RecipeType? recipeType = RandomRecipeType();
                if (recipeType == null) continue;
                List<PickupIndex>[] tiers = tiersOfType[recipeType.Value];
                if (tiers.Any(tier => tier.Count == 0)) continue;

                recipeTypes.Add((int)recipeType.Value);
                ingredient1s.Add(RandomPickup(tiers[0]));
                ingredient2s.Add(RandomPickup(tiers[1]));
                results.Add(RandomPickup(tiers[2]));
            }

            for (int start = 0; start < recipeTypes.Count; start += recipesPerMessage)
            {
                int count = Math.Min(recipesPerMessage, recipeTypes.Count - start);
                new SyncSendRecipes(recipeTypes.GetRange(start, count), ingredient1s.GetRange(start, count),
                    ingredient2s.GetRange(start, count), results.GetRange(start, count)).Send(NetworkDestination.Clients);
            }
            new SyncFinishedSendingRecipes().Send(NetworkDestination.Clients);
        }

        /// <summary>
        /// Null when every weight is 0. A type of weight 0 is never drawn.
        /// </summary>
        private static RecipeType? RandomRecipeType()
        {
            double roll = random.NextDouble() * recipeTypeWeights.Values.Sum();
            foreach (var recipeTypeWeight in recipeTypeWeights)
            {
                if (roll < recipeTypeWeight.Value) return recipeTypeWeight.Key;
                roll -= recipeTypeWeight.Value;
            }
            return null;
        }

        private static int RandomPickup(List<PickupIndex> tier) => tier[random.Next(tier.Count)].value;

        /// <summary>
        /// For each type, the items that ingredient 1, ingredient 2 and the result are drawn from,
        /// in that order. Lesser is white or green; scrap is whichever of the four scrap items the
        /// catalog holds.
        /// </summary>
        private static Dictionary<RecipeType, List<PickupIndex>[]> GetTiers(Run run)
        {
            List<PickupIndex> white = run.availableTier1DropList;
            List<PickupIndex> green = run.availableTier2DropList;
            List<PickupIndex> red = run.availableTier3DropList;
            List<PickupIndex> yellow = run.availableBossDropList;
            List<PickupIndex> orange = run.availableEquipmentDropList;
            List<PickupIndex> lesser = white.Concat(green).ToList();
            List<PickupIndex> scrap = new[] { "ItemIndex.ScrapWhite", "ItemIndex.ScrapGreen", "ItemIndex.ScrapRed", "ItemIndex.ScrapYellow" }
                .Select(PickupCatalog.FindPickupIndex).Where(pickupIndex => pickupIndex.value >= 0).ToList();

            return new Dictionary<RecipeType, List<PickupIndex>[]>
            {
                [RecipeType.WhitesToGreen] = new[] { white, white, green },
                [RecipeType.GreensToRed] = new[] { green, green, red },
                [RecipeType.GreensToYellow] = new[] { green, green, yellow },
                [RecipeType.LessersToOrange] = new[] { lesser, lesser, orange },
                [RecipeType.GreenAndWhiteToGreen] = new[] { green, white, green },
                [RecipeType.GreensToGreen] = new[] { green, green, green },
                [RecipeType.ScrapAndGreenTo2White] = new[] { scrap, green, white },
                [RecipeType.ScrapAndRedTo4White] = new[] { scrap, red, white },
                [RecipeType.OrangeAndLesserToRed] = new[] { orange, lesser, red },
                [RecipeType.OrangeAndLesserToYellow] = new[] { orange, lesser, yellow }
            };
        }

        /// <summary>
        /// Client side. Removes the random recipes added for the previous run from the crafting
        /// catalog and adds the received ones. The lists are parallel, as in SyncSendRecipes.
        /// </summary>
        public static void ClientRandomizeCraftables(int numRecipes, List<int> recipeTypes, List<int> ingredient1s, List<int> ingredient2s, List<int> results)
        {
            CraftableCatalog.craftableDefs.RemoveAll(randomCraftableDefs.Contains);
            randomCraftableDefs = new List<CraftableDef>();

            for (int i = 0; i < numRecipes; i++)
            {
                RecipeType recipeType = (RecipeType)recipeTypes[i];
                var craftableDef = new CraftableDef
                {
                    ingredient1 = new PickupIndex(ingredient1s[i]),
                    ingredient2 = new PickupIndex(ingredient2s[i]),
                    result = new PickupIndex(results[i]),
                    resultCount = recipeType == RecipeType.ScrapAndGreenTo2White ? 2 : recipeType == RecipeType.ScrapAndRedTo4White ? 4 : 1
                };
                randomCraftableDefs.Add(craftableDef);

                if (Options.logRecipes.Value)
                {
                    Log.Info(recipeType + ": " + PickupName(craftableDef.ingredient1) + " + " + PickupName(craftableDef.ingredient2)
                        + " = " + craftableDef.resultCount + " x " + PickupName(craftableDef.result));
                }
            }
            CraftableCatalog.craftableDefs.AddRange(randomCraftableDefs);
        }

        private static string PickupName(PickupIndex pickupIndex) => PickupCatalog.GetPickupDef(pickupIndex).internalName;
    }
}
