/*
 * Acts as the entry point that BepInEx loads. Awake publishes the instance and the logger, applies
 * the Harmony patches, and registers the three mod behaviours with NuclearLib against their game
 * types. It then binds the config. Last, it uses reflection to invoke each non-public method in
 * this assembly that carries RuntimeInitializeOnLoadMethod.
 */
using BepInEx;
using UnityEngine;
using Logger = BepInEx.Logging.Logger;
using BepInEx.Logging;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using System.Reflection;
using NuclearLib;
using Symbiosis.ModBehaviours;

namespace Symbiosis
{
    [BepInPlugin(GUID, Name, "1.0.6")]
    [BepInDependency("normetix.NuclearLib")]
    public class Plugin : BaseUnityPlugin
    {
        public const string GUID = "normetix.Symbiosis";
        public const string Name = "Symbiosis";

        public static Plugin Instance { get; private set; }

        public static ManualLogSource Log { get; private set; }

        public static ConfigManager ConfigManager { get; private set; }

        private void Awake()
        {
            // Instance must be set before ConfigManager is built, because its constructor binds
            // entries through Plugin.Instance.Config.
            Instance = this;
            Log = Logger;
            Log.LogInfo("Patching...");
            Harmony harmony = new Harmony(GUID);
            harmony.PatchAll(typeof(Patches.Patch_HoarderBug));
            Log.LogInfo("Finished patching!");
            
            Log.LogInfo("Registering ModBehaviours...");
            NuclearLib.Plugin.RegisterModBehaviour<Mod_HoarderBug>(typeof(HoarderBugAI));
            NuclearLib.Plugin.RegisterModBehaviour<Mod_ExtensionLadder>(typeof(ExtensionLadderItem));
            NuclearLib.Plugin.RegisterModBehaviour<Mod_StunGrenade>(typeof(StunGrenadeItem));
            Log.LogInfo("Finished registering ModBehaviours!");

            Log.LogInfo("Loading Config...");
            ConfigManager = new ConfigManager();
            Log.LogInfo("Finished Loading Config!");
            
            // Only non-public methods are scanned, and each matching one is invoked with a null
            // target and no arguments.
            var types = Assembly.GetExecutingAssembly().GetTypes();
            foreach (var type in types)
            {
                var methods = type.GetMethods(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                foreach (var method in methods)
                {
                    var attributes =
                        method.GetCustomAttributes(typeof(RuntimeInitializeOnLoadMethodAttribute), false);
                    if (attributes.Length > 0)
                    {
                        method.Invoke(null, null);
                    }
                }
            }
        }
    }
}
