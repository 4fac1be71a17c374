/*
 * Loads the mod's asset bundle from a resource embedded in the running assembly and exposes it
 * through a static field.
 */
using System.Reflection;
using UnityEngine;

namespace RandomRecipes
{
    public class Assets
    {
        public static AssetBundle assetBundle;
        public static void Init()
        {
            GetAssetBundle();
        }

        static void GetAssetBundle()
        {
            using (var assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RandomRecipes.mwmwrandomrecipes"))
            {
                // If the resource is absent, assetBundle stays null.
                if (assetStream != null) assetBundle = AssetBundle.LoadFromStream(assetStream);
            }
        }
    }
}
