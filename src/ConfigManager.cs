/*
 * Binds six hoarding-bug settings to the plugin's BepInEx config file under one "HoarderBug"
 * section, and groups the returned entries in one object that other code reads through
 * Plugin.ConfigManager.HoarderBug. The constructor reads Plugin.Instance.Config, so it can run
 * only after Plugin.Instance is set, which Awake does first. The entries stay live ConfigEntry
 * objects, and callers read .Value each time they use one.
 */
using BepInEx.Configuration;

namespace Symbiosis
{
    public class ConfigManager
    {
        public HoarderBugConfig HoarderBug;

        public ConfigManager()
        {
            HoarderBug = new HoarderBugConfig()
            {
                ItemUse = Plugin.Instance.Config.Bind<bool>("HoarderBug", "Item Use", true, "Allows the use of items at random intervals."),
                MinItemUseInterval = Plugin.Instance.Config.Bind<int>("HoarderBug", "Min Item Use Interval",
                    0, "Sets the minimum time interval (in seconds) between each item use."),
                MaxItemUseInterval = Plugin.Instance.Config.Bind<int>("HoarderBug", "Max Item Use Interval",
                    10, "Sets the maximum time interval (in seconds) between each item use."),
                ItemUnuseChance = Plugin.Instance.Config.Bind<int>("HoarderBug", "Item Unuse Chance",
                    3, "Defines the probability (1 in X) of stopping item use, e.g., stop spraying."),
                Dispersion = Plugin.Instance.Config.Bind<bool>("HoarderBug", "Dispersion", true,
                    "Enables hoarding bugs to move around and make room, reducing crowding."),
                ItemDeathDrop = Plugin.Instance.Config.Bind<bool>("HoarderBug", "Item Death Drop", true,
                    "Enables a bug fix ensuring hoarding bugs drop held items upon death.")
            };
        }


        public class HoarderBugConfig
        {
            public ConfigEntry<bool> ItemUse { get; set; }
            public ConfigEntry<int> MinItemUseInterval { get; set; }
            public ConfigEntry<int> MaxItemUseInterval { get; set; }
            /// <summary>
            /// This value is the upper bound passed to Random.Next, and only a roll of 0 turns the
            /// item off. With the default 3, the item is released 1 time in 3 and kept active 2
            /// times in 3.
            /// </summary>
            public ConfigEntry<int> ItemUnuseChance { get; set; }
            public ConfigEntry<bool> Dispersion { get; set; }
            public ConfigEntry<bool> ItemDeathDrop { get; set; }
        }
    }
}
