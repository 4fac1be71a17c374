/*
 * Carries a server's generated recipes to clients in two message kinds and buffers them between
 * arrivals. Each SyncSendRecipes batch holds four parallel int lists, one row per recipe, and
 * appends its rows to the static hold lists in Networking when received. A
 * SyncFinishedSendingRecipes message then hands the accumulated rows to
 * RandomCraftableManager.ClientRandomizeCraftables and resets the buffers. Rows that arrive after
 * the finish message stay buffered for the next one.
 */
using R2API.Networking.Interfaces;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace RandomRecipes
{
    public static class Networking
    {
        /// <summary>
        /// Running total of buffered rows. It stays equal to each hold list's length, because
        /// OnReceived updates the count and the lists together and the finish message resets them
        /// together.
        /// </summary>
        public static int holdNumRandomCraftables = 0;
        public static List<int> holdRandomRecipeTypes = new List<int>();
        public static List<int> holdIngredient1s = new List<int>();
        public static List<int> holdIngredient2s = new List<int>();
        public static List<int> holdResults = new List<int>();
    }

    public class SyncSendRecipes : INetMessage
    {
        List<int> randomRecipeTypeList;
        List<int> ingredient1List;
        List<int> ingredient2List;
        List<int> resultList;

        public SyncSendRecipes() { }

        public SyncSendRecipes(List<int> randomRecipeTypeList, List<int> ingredient1List, List<int> ingredient2List, List<int> resultList)
        {
            this.randomRecipeTypeList = randomRecipeTypeList;
            this.ingredient1List = ingredient1List;
            this.ingredient2List = ingredient2List;
            this.resultList = resultList;
        }

        /// <summary>
        /// Wire layout is one Int32 row count, then for each row its type, ingredient 1, ingredient
        /// 2 and result. For example, two recipes take 1 + 2×4 = 9 Int32 values. The count comes
        /// from randomRecipeTypeList, so the other three lists need at least that many entries.
        /// </summary>
        public void Serialize(NetworkWriter writer)
        {
            writer.Write(randomRecipeTypeList.Count);
            for (int i = 0; i < randomRecipeTypeList.Count; i++)
            {
                writer.Write(randomRecipeTypeList[i]);
                writer.Write(ingredient1List[i]);
                writer.Write(ingredient2List[i]);
                writer.Write(resultList[i]);
            }
        }

        /// <summary>
        /// Reads back in exactly the order Serialize wrote. It builds fresh lists so a reused
        /// instance does not keep rows from an earlier message.
        /// </summary>
        public void Deserialize(NetworkReader reader)
        {
            int randomRecipeTypeListCount = reader.ReadInt32();

            randomRecipeTypeList = new List<int>();
            ingredient1List = new List<int>();
            ingredient2List = new List<int>();
            resultList = new List<int>();

            for (int i = 0; i < randomRecipeTypeListCount; i++)
            {
                randomRecipeTypeList.Add(reader.ReadInt32());
                ingredient1List.Add(reader.ReadInt32());
                ingredient2List.Add(reader.ReadInt32());
                resultList.Add(reader.ReadInt32());
            }
        }

        /// <summary>
        /// Appends instead of replacing, so several batches in one run accumulate until the finish
        /// message consumes them.
        /// </summary>
        public void OnReceived()
        {
            Log.Info("Received " + randomRecipeTypeList.Count + " recipes");

            Networking.holdNumRandomCraftables += randomRecipeTypeList.Count;
            Networking.holdRandomRecipeTypes.AddRange(randomRecipeTypeList);
            Networking.holdIngredient1s.AddRange(ingredient1List);
            Networking.holdIngredient2s.AddRange(ingredient2List);
            Networking.holdResults.AddRange(resultList);
        }
    }

    public class SyncFinishedSendingRecipes : INetMessage
    {
        public SyncFinishedSendingRecipes() { }

        public void Serialize(NetworkWriter writer)
        {
            // do nothing
        }

        public void Deserialize(NetworkReader reader)
        {
            // do nothing
        }

        public void OnReceived()
        {
            // add the recipes now that the server has finished sending them
            Log.Info("Finished receiving recipes, attemping to add to catalog");
            RandomCraftableManager.ClientRandomizeCraftables(Networking.holdNumRandomCraftables, Networking.holdRandomRecipeTypes, Networking.holdIngredient1s, Networking.holdIngredient2s, Networking.holdResults);

            // reset the holding variables for the next run
            Networking.holdNumRandomCraftables = 0;
            // Replacing the lists rather than clearing them leaves the list objects already passed
            // to ClientRandomizeCraftables unchanged.
            Networking.holdRandomRecipeTypes = new List<int>();
            Networking.holdIngredient1s = new List<int>();
            Networking.holdIngredient2s = new List<int>();
            Networking.holdResults = new List<int>();
        }
    }
}
