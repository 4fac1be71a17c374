/*
 * Declares the run's recipe settings as BepInEx config entries and mirrors their values into
 * RandomCraftableManager's static count and per-type weight table. Init binds the entries under
 * the Recipes and Debug sections and hooks each recipe entry's change event to OnSettingChanged.
 * When the Risk of Options plugin is loaded, Init also registers in-game sliders and a checkbox
 * for them. OnLoadFinished performs the first copy into RandomCraftableManager; after that, any
 * change to one recipe entry recopies all of them. Init needs RandomRecipes.config to exist, and
 * the menu icon needs Assets.Init to have run first.
 */
using BepInEx.Configuration;
using BepInEx.Bootstrap;
using UnityEngine;

namespace RandomRecipes
{
    public class Options
    {
        /// <summary>
        /// Null means not checked yet. The first read of rooEnabled stores the answer and later
        /// reads reuse it, so it reflects the plugins the chainloader knew about at that first
        /// read.
        /// </summary>
        private static bool? _rooEnabled;
        public static bool rooEnabled
        {
            get
            {
                if (_rooEnabled == null)
                {
                    // Looks the plugin up by its GUID among the plugins BepInEx has loaded.
                    _rooEnabled = Chainloader.PluginInfos.ContainsKey("com.rune580.riskofoptions");
                }
                return _rooEnabled.Value;
            }
        }

        /// <summary>
        /// Bound with no value range, so the config file may hold any int; only the in-game slider
        /// limits it to 0 to 5000.
        /// </summary>
        public static ConfigEntry<int> noRandomRecipes { get; set; }
        /// <summary>
        /// Relative weights, one per RecipeType value, each copied into the matching
        /// recipeTypeWeights slot by OnSettingChanged. Like the count, the file value is
        /// unrestricted, while the sliders span 0 to 10.
        /// </summary>
        public static ConfigEntry<float> whitesToGreenWeight { get; set; }
        public static ConfigEntry<float> greensToRedWeight { get; set; }
        public static ConfigEntry<float> greensToYellowWeight { get; set; }
        public static ConfigEntry<float> lessersToOrangeWeight { get; set; }
        public static ConfigEntry<float> greenAndWhiteToGreenWeight { get; set; }
        public static ConfigEntry<float> greensToGreenWeight { get; set; }
        public static ConfigEntry<float> scrapAndGreenTo2WhiteWeight { get; set; }
        public static ConfigEntry<float> scrapAndRedTo4WhiteWeight { get; set; }
        public static ConfigEntry<float> orangeAndLesserToRedWeight { get; set; }
        public static ConfigEntry<float> orangeAndLesserToYellowWeight { get; set; }

        /// <summary>
        /// Has no change handler and is not copied by OnSettingChanged.
        /// </summary>
        public static ConfigEntry<bool> logRecipes { get; set; }

        /// <summary>
        /// Rewrites the count and all ten weights from the current entry values, whichever entry
        /// fired, so RandomCraftableManager's copies stay in step with the config.
        /// </summary>
        private static void OnSettingChanged()
        {
            RandomCraftableManager.numRandomCraftables = noRandomRecipes.Value;

            RandomCraftableManager.recipeTypeWeights[RandomCraftableManager.RecipeType.WhitesToGreen] = whitesToGreenWeight.Value;
            RandomCraftableManager.recipeTypeWeights[RandomCraftableManager.RecipeType.GreensToRed] = greensToRedWeight.Value;
            RandomCraftableManager.recipeTypeWeights[RandomCraftableManager.RecipeType.GreensToYellow] = greensToYellowWeight.Value;
            RandomCraftableManager.recipeTypeWeights[RandomCraftableManager.RecipeType.LessersToOrange] = lessersToOrangeWeight.Value;
            RandomCraftableManager.recipeTypeWeights[RandomCraftableManager.RecipeType.GreenAndWhiteToGreen] = greenAndWhiteToGreenWeight.Value;
            RandomCraftableManager.recipeTypeWeights[RandomCraftableManager.RecipeType.GreensToGreen] = greensToGreenWeight.Value;
            RandomCraftableManager.recipeTypeWeights[RandomCraftableManager.RecipeType.ScrapAndGreenTo2White] = scrapAndGreenTo2WhiteWeight.Value;
            RandomCraftableManager.recipeTypeWeights[RandomCraftableManager.RecipeType.ScrapAndRedTo4White] = scrapAndRedTo4WhiteWeight.Value;
            RandomCraftableManager.recipeTypeWeights[RandomCraftableManager.RecipeType.OrangeAndLesserToRed] = orangeAndLesserToRedWeight.Value;
            RandomCraftableManager.recipeTypeWeights[RandomCraftableManager.RecipeType.OrangeAndLesserToYellow] = orangeAndLesserToYellowWeight.Value;
        }

        /// <summary>
        /// Must run after RandomRecipes.config is assigned, since every Bind goes through it.
        /// Binding reads any saved value from the config file and falls back to the default given
        /// here. Init never calls OnSettingChanged directly.
        /// </summary>
        public static void Init()
        {
            noRandomRecipes = RandomRecipes.config.Bind(
                "Recipes", "Number of Recipes", 40,
                "The number of additional random recipes. Generated at the start of each run.");
            // Each lambda discards the sender and arguments because OnSettingChanged recopies
            // every value regardless of which entry changed.
            noRandomRecipes.SettingChanged += (obj, args) => OnSettingChanged();

            // The ten default weights total 15.3, and WhitesToGreen's 5 is the largest of them.
            whitesToGreenWeight = RandomRecipes.config.Bind(
                "Recipes", "WhitesToGreen Weight", 5f,
                "The weighted probability of a random recipe being WhitesToGreen.");
            whitesToGreenWeight.SettingChanged += (obj, args) => OnSettingChanged();

            greensToRedWeight = RandomRecipes.config.Bind(
                "Recipes", "GreensToRed Weight", 2f,
                "The weighted probability of a random recipe being GreensToRed.");
            greensToRedWeight.SettingChanged += (obj, args) => OnSettingChanged();

            greensToYellowWeight = RandomRecipes.config.Bind(
                "Recipes", "GreensToYellow Weight", 1f,
                "The weighted probability of a random recipe being GreensToYellow.");
            greensToYellowWeight.SettingChanged += (obj, args) => OnSettingChanged();

            lessersToOrangeWeight = RandomRecipes.config.Bind(
                "Recipes", "LessersToOrange Weight", 1f,
                "The weighted probability of a random recipe being LessersToOrange.");
            lessersToOrangeWeight.SettingChanged += (obj, args) => OnSettingChanged();

            // Bound ahead of GreenAndWhiteToGreen, unlike the property declarations.
            // OnSettingChanged uses named RecipeType keys, so this order does not affect which
            // weight lands where.
            greensToGreenWeight = RandomRecipes.config.Bind(
                "Recipes", "GreensToGreen Weight", 1f,
                "The weighted probability of a random recipe being GreensToGreen.");
            greensToGreenWeight.SettingChanged += (obj, args) => OnSettingChanged();

            greenAndWhiteToGreenWeight = RandomRecipes.config.Bind(
                "Recipes", "GreenAndWhiteToGreen Weight", 1f,
                "The weighted probability of a random recipe being GreenAndWhiteToGreen.");
            greenAndWhiteToGreenWeight.SettingChanged += (obj, args) => OnSettingChanged();

            scrapAndGreenTo2WhiteWeight = RandomRecipes.config.Bind(
                "Recipes", "ScrapAndGreenTo2White Weight", 1.5f,
                "The weighted probability of a random recipe being ScrapAndGreenTo2White.");
            scrapAndGreenTo2WhiteWeight.SettingChanged += (obj, args) => OnSettingChanged();

            scrapAndRedTo4WhiteWeight = RandomRecipes.config.Bind(
                "Recipes", "ScrapAndRedTo4White Weight", 1.2f,
                "The weighted probability of a random recipe being ScrapAndRedTo4White.");
            scrapAndRedTo4WhiteWeight.SettingChanged += (obj, args) => OnSettingChanged();

            orangeAndLesserToRedWeight = RandomRecipes.config.Bind(
                "Recipes", "OrangeAndLesserToRed Weight", 0.8f,
                "The weighted probability of a random recipe being OrangeAndLesserToRed.");
            orangeAndLesserToRedWeight.SettingChanged += (obj, args) => OnSettingChanged();

            orangeAndLesserToYellowWeight = RandomRecipes.config.Bind(
                "Recipes", "OrangeAndLesserToYellow Weight", 0.8f,
                "The weighted probability of a random recipe being OrangeAndLesserToYellow.");
            orangeAndLesserToYellowWeight.SettingChanged += (obj, args) => OnSettingChanged();

            logRecipes = RandomRecipes.config.Bind(
                "Debug", "Log Recipes", false,
                "Whether or not to output generated recipes to the console.");

            // RiskOfOptions types are referenced only inside RoOInit, which runs only when the
            // plugin is present.
            if (rooEnabled)
            {
                RoOInit();
            }
        }

        /// <summary>
        /// Performs the first push of bound values into RandomCraftableManager; until it runs, that
        /// class keeps whatever values it starts with.
        /// </summary>
        public static void OnLoadFinished() {
            OnSettingChanged();
        }

        /// <summary>
        /// Adds one menu control per entry: an integer slider for the count, step sliders for the
        /// ten weights and a checkbox for logging.
        /// </summary>
        private static void RoOInit() {
            // The count slider allows 0 to 5000 recipes, and the default of 40 sits inside that
            // range.
            RiskOfOptions.ModSettingsManager.AddOption(
                new RiskOfOptions.Options.IntSliderOption(noRandomRecipes, new RiskOfOptions.OptionConfigs.IntSliderConfig { min = 0, max = 5000 }));
            // Weight sliders run from 0 to 10 in steps of 0.1, giving 101 positions each.
            RiskOfOptions.ModSettingsManager.AddOption(
                new RiskOfOptions.Options.StepSliderOption(whitesToGreenWeight,
                    new RiskOfOptions.OptionConfigs.StepSliderConfig { min = 0f, max = 10f, increment = 0.1f}));
            RiskOfOptions.ModSettingsManager.AddOption(
                new RiskOfOptions.Options.StepSliderOption(greensToRedWeight,
                    new RiskOfOptions.OptionConfigs.StepSliderConfig { min = 0f, max = 10f, increment = 0.1f }));
            RiskOfOptions.ModSettingsManager.AddOption(
                new RiskOfOptions.Options.StepSliderOption(greensToYellowWeight,
                    new RiskOfOptions.OptionConfigs.StepSliderConfig { min = 0f, max = 10f, increment = 0.1f }));
            RiskOfOptions.ModSettingsManager.AddOption(
                new RiskOfOptions.Options.StepSliderOption(lessersToOrangeWeight,
                    new RiskOfOptions.OptionConfigs.StepSliderConfig { min = 0f, max = 10f, increment = 0.1f }));
            RiskOfOptions.ModSettingsManager.AddOption(
                new RiskOfOptions.Options.StepSliderOption(greenAndWhiteToGreenWeight,
                    new RiskOfOptions.OptionConfigs.StepSliderConfig { min = 0f, max = 10f, increment = 0.1f }));
            RiskOfOptions.ModSettingsManager.AddOption(
                new RiskOfOptions.Options.StepSliderOption(greensToGreenWeight,
                    new RiskOfOptions.OptionConfigs.StepSliderConfig { min = 0f, max = 10f, increment = 0.1f }));
            RiskOfOptions.ModSettingsManager.AddOption(
                new RiskOfOptions.Options.StepSliderOption(scrapAndGreenTo2WhiteWeight,
                    new RiskOfOptions.OptionConfigs.StepSliderConfig { min = 0f, max = 10f, increment = 0.1f }));
            RiskOfOptions.ModSettingsManager.AddOption(
                new RiskOfOptions.Options.StepSliderOption(scrapAndRedTo4WhiteWeight,
                    new RiskOfOptions.OptionConfigs.StepSliderConfig { min = 0f, max = 10f, increment = 0.1f }));
            RiskOfOptions.ModSettingsManager.AddOption(
                new RiskOfOptions.Options.StepSliderOption(orangeAndLesserToRedWeight,
                    new RiskOfOptions.OptionConfigs.StepSliderConfig { min = 0f, max = 10f, increment = 0.1f }));
            RiskOfOptions.ModSettingsManager.AddOption(
                new RiskOfOptions.Options.StepSliderOption(orangeAndLesserToYellowWeight,
                    new RiskOfOptions.OptionConfigs.StepSliderConfig { min = 0f, max = 10f, increment = 0.1f }));
            RiskOfOptions.ModSettingsManager.AddOption(
                new RiskOfOptions.Options.CheckBoxOption(logRecipes, new RiskOfOptions.OptionConfigs.CheckBoxConfig()));

            RiskOfOptions.ModSettingsManager.SetModDescription("Config options for RandomRecipes.");
            // Requires Assets.Init to have loaded the bundle first. If the embedded resource was
            // absent, assetBundle stays null and this call throws before the icon is set.
            RiskOfOptions.ModSettingsManager.SetModIcon(Assets.assetBundle.LoadAsset<Sprite>("icon"));
        }
    }
}
