// Stand-in for the RiskOfOptions plug-in's in-game menu: it keeps the options, the description
// and the icon that it is given, for the example to show.
using System.Collections.Generic;
using BepInEx.Configuration;
using RiskOfOptions.OptionConfigs;
using RiskOfOptions.Options;

namespace RiskOfOptions
{
    public static class ModSettingsManager
    {
        public static List<BaseOption> options = new List<BaseOption>();
        public static string description;
        public static UnityEngine.Sprite icon;

        /// <summary>
        /// Only records the option, unlike RiskOfOptions, which builds an in-game control for it.
        /// </summary>
        public static void AddOption(BaseOption option) => options.Add(option);
        public static void SetModDescription(string description) => ModSettingsManager.description = description;
        public static void SetModIcon(UnityEngine.Sprite icon) => ModSettingsManager.icon = icon;
    }
}

namespace RiskOfOptions.OptionConfigs
{
    public class BaseOptionConfig { }

    public class IntSliderConfig : BaseOptionConfig
    {
        public int min, max;
    }

    public class StepSliderConfig : BaseOptionConfig
    {
        public float min, max, increment;
    }

    public class CheckBoxConfig : BaseOptionConfig { }
}

namespace RiskOfOptions.Options
{
    public abstract class BaseOption
    {
        public ConfigEntryBase entry;
        public BaseOptionConfig config;

        protected BaseOption(ConfigEntryBase entry, BaseOptionConfig config)
        {
            this.entry = entry;
            this.config = config;
        }
    }

    public class IntSliderOption : BaseOption
    {
        public IntSliderOption(ConfigEntry<int> entry, IntSliderConfig config) : base(entry, config) { }
    }

    public class StepSliderOption : BaseOption
    {
        public StepSliderOption(ConfigEntry<float> entry, StepSliderConfig config) : base(entry, config) { }
    }

    public class CheckBoxOption : BaseOption
    {
        public CheckBoxOption(ConfigEntry<bool> entry, CheckBoxConfig config) : base(entry, config) { }
    }
}
