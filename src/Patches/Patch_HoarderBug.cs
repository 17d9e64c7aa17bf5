/*
 * Adds a Harmony prefix and postfix around HoarderBugAI.DropItem. The prefix records the held item
 * in Mod_HoarderBug.lastItem before DropItem runs. The postfix then switches that item off if the
 * bug last switched it on, and resets both fields so the next item starts fresh.
 */
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using Symbiosis.ModBehaviours;
using UnityEngine;

namespace Symbiosis.Patches
{
    static class Patch_HoarderBug
    {
        [HarmonyPatch(typeof(HoarderBugAI), "DropItem")]
        [HarmonyPrefix]
        static void PreDropItem(HoarderBugAI __instance, NetworkObject item, Vector3 targetFloorPosition, bool droppingInNest = true)
        {
            if (__instance.heldItem == null)
            {
                return;
            }
            
            var modAI = __instance.gameObject.GetComponent<Mod_HoarderBug>();
            modAI.lastItem = __instance.heldItem.itemGrabbableObject;
        }

        [HarmonyPatch(typeof(HoarderBugAI), "DropItem")]
        [HarmonyPostfix]
        static void PostDropItem(HoarderBugAI __instance, NetworkObject item, Vector3 targetFloorPosition, bool droppingInNest = true)
        {
            var modAI = __instance.gameObject.GetComponent<Mod_HoarderBug>();
            if (modAI.activatingItem && modAI.lastItem != null)
            {
                modAI.lastItem.UseItemOnClient(false);
            }
            modAI.activatingItem = false;
            modAI.lastItem = null;
        }
    }
}
