// Stand-in for the NuclearLib library, written from the mod's calls: it patches a game type's hooked
// methods with Harmony and attaches the registered mod behaviours to each instance the first time a hook runs.
using System;
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using NuclearLib.ModContent;
using UnityEngine;

namespace NuclearLib
{
    public static class Plugin
    {
        /// <summary>Attaches T to every instance of the game type and calls its hooks.</summary>
        public static void RegisterModBehaviour<T>(Type type) where T : MonoBehaviour =>
            CoreLib.ModBehaviours.Register(typeof(T), type);
    }
}

namespace NuclearLib.ModContent
{
    public class ModAI : MonoBehaviour
    {
        public EnemyAI Original;

        public virtual void PreStart()
        {
        }

        public virtual void PostAI()
        {
        }

        public virtual void PostKillEnemy(bool destroy = false)
        {
        }
    }

    public class ModItem : MonoBehaviour
    {
        public GrabbableObject Original;

        /// <summary>Runs before ItemActivate; false skips it.</summary>
        public virtual bool PreItemActivate(bool used, bool buttonDown) => true;
    }
}

namespace NuclearLib.CoreLib
{
    public static class ModBehaviours
    {
        private static readonly Harmony Harmony = new Harmony("normetix.NuclearLib");
        private static readonly List<(Type mod, Type game)> Registered = new List<(Type, Type)>();

        internal static void Register(Type mod, Type game)
        {
            if (Registered.Contains((mod, game)))
            {
                return;
            }

            Registered.Add((mod, game));
            if (typeof(ModAI).IsAssignableFrom(mod))
            {
                Patch(game, "Start", nameof(PreStart), null);
                Patch(game, "DoAIInterval", null, nameof(PostAI));
                Patch(game, "KillEnemy", null, nameof(PostKillEnemy));
            }
            else
            {
                Patch(game, "ItemActivate", nameof(PreItemActivate), null);
            }
        }

        /// <summary>Patches the method where it is declared, once, however many types share it.</summary>
        private static void Patch(Type game, string method, string prefix, string postfix)
        {
            var original = AccessTools.DeclaredMethod(AccessTools.Method(game, method).DeclaringType, method);
            if (Harmony.GetPatchedMethods().Contains(original))
            {
                return;
            }

            Harmony.Patch(original,
                prefix == null ? null : new HarmonyMethod(typeof(ModBehaviours), prefix),
                postfix == null ? null : new HarmonyMethod(typeof(ModBehaviours), postfix));
        }

        /// <summary>The instance's mod behaviours of kind T, attached with Original set on first use.</summary>
        private static List<T> ModsOf<T>(Component instance) where T : MonoBehaviour
        {
            var mods = new List<T>();
            foreach (var (mod, game) in Registered.Where(r => typeof(T).IsAssignableFrom(r.mod) && r.game.IsInstanceOfType(instance)))
            {
                var behaviour = instance.gameObject.GetComponent(mod);
                if (behaviour == null)
                {
                    behaviour = instance.gameObject.AddComponent(mod);
                    mod.GetField("Original").SetValue(behaviour, instance);
                }

                mods.Add((T)behaviour);
            }

            return mods;
        }

        private static void PreStart(EnemyAI __instance) => ModsOf<ModAI>(__instance).ForEach(mod => mod.PreStart());

        private static void PostAI(EnemyAI __instance) => ModsOf<ModAI>(__instance).ForEach(mod => mod.PostAI());

        private static void PostKillEnemy(EnemyAI __instance, bool destroy) =>
            ModsOf<ModAI>(__instance).ForEach(mod => mod.PostKillEnemy(destroy));

        private static bool PreItemActivate(GrabbableObject __instance, bool used, bool buttonDown) =>
            ModsOf<ModItem>(__instance).Aggregate(true, (run, mod) => mod.PreItemActivate(used, buttonDown) && run);
    }
}
