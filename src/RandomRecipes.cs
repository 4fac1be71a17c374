using BepInEx;
using BepInEx.Configuration;
using R2API.Networking;
using RoR2;
using UnityEngine.Networking;

namespace RandomRecipes
{
    /// <summary>
    /// The plugin the mod loader creates. Awake sets up logging, assets and the config, registers
    /// both recipe messages and hooks the start of each run.
    /// </summary>
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    [BepInDependency(NetworkingAPI.PluginGUID)]
    [BepInDependency("com.rune580.riskofoptions", BepInDependency.DependencyFlags.SoftDependency)]
    public class RandomRecipes : BaseUnityPlugin
    {
        public const string PluginGUID = "RandomRecipes";
        public const string PluginName = "RandomRecipes";
        public const string PluginVersion = "1.0.0";

        /// <summary>
        /// Options.Init binds its entries here, so this is set first.
        /// </summary>
        public static ConfigFile config;

        public void Awake()
        {
            config = Config;
            Log.Init(Logger);

            // The menu icon comes from the asset bundle, so Assets.Init runs before Options.Init.
            Assets.Init();
            Options.Init();
            Options.OnLoadFinished();

            NetworkingAPI.RegisterMessageType<SyncSendRecipes>();
            NetworkingAPI.RegisterMessageType<SyncFinishedSendingRecipes>();

            Run.onRunStartGlobal += OnRunStart;
        }

        /// <summary>
        /// Only the host generates recipes. Every client, the host's own included, gets them
        /// through the messages.
        /// </summary>
        private void OnRunStart(Run run)
        {
            if (NetworkServer.active) RandomCraftableManager.ServerRandomizeCraftables(run);
        }
    }
}
