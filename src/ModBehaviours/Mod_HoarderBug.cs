/*
 * Adds three behaviours to each hoarding bug, each turned on by its own config switch: a repeating
 * coroutine that uses whatever item the bug holds, movement that spreads bugs around a shared
 * nest, and dropping the held item when the bug dies. activatingItem and lastItem are shared with
 * Patch_HoarderBug, which switches the item off when the bug drops it.
 */
using System;
using System.Collections;
using GameNetcodeStuff;
using NuclearLib.CoreLib;
using NuclearLib.ModContent;
using Symbiosis.Extensions;
using Symbiosis.Utils;
using Unity.Netcode;
using UnityEngine;
using Random = System.Random;

namespace Symbiosis.ModBehaviours
{
    public class Mod_HoarderBug : ModAI
    {
        /// <summary>
        /// This is true when the last use call switched the held item on. The DropItem postfix
        /// reads it and then clears it.
        /// </summary>
        public bool activatingItem;
        public GrabbableObject lastItem;
        
        private readonly Random _rand = new Random();
        
        public override void PreStart()
        {
            if (Original is not HoarderBugAI hoarderBug)
            {
                return;
            }

            if (Plugin.ConfigManager.HoarderBug.ItemUse.Value)
            {
                hoarderBug.StartCoroutine(HoarderBugUseItem());
            }
        }

        public override void PostAI()
        {
            if (Original is not HoarderBugAI hoarderBug)
            {
                return;
            }

            if (hoarderBug.isEnemyDead || StartOfRound.Instance.allPlayersDead)
            {
                return;
            }

            // A bug in behaviour state 1 that is waiting at its nest and within 0.5 units of it is
            // sent to a random navmesh point around the nest. The radius of that area grows with
            // the number of bugs sharing the nest.
            if (hoarderBug.currentBehaviourStateIndex == 1 &&
                Plugin.ConfigManager.HoarderBug.Dispersion.Value &&
                hoarderBug.GetWaitingAtNest() &&
                Vector3.Distance(hoarderBug.transform.position, hoarderBug.nestPosition) <= 0.5f)
            {
                var nestSize = Util_HoarderBug.GetNestSize(hoarderBug);
                var point = Util_NavMesh.GetRandomPointInArea(hoarderBug.nestPosition, nestSize);

                if (hoarderBug.SetDestinationToPosition(point, true))
                {
                    Plugin.Log.LogInfo($"FOUND SPOT TO CHILL {Vector3.Distance(point, hoarderBug.transform.position)} UNITS AWAY FROM ME");
                }
                
                return;
            }
        }

        public override void PostKillEnemy(bool destroy = false)
        {
            if (Original is not HoarderBugAI hoarderBug)
            {
                return;
            }

            if (hoarderBug.heldItem == null)
            {
                return;
            }

            // Only the owner drops the item, through the call that also sends the drop RPC.
            // droppingInNest is false.
            if (hoarderBug.IsOwner && Plugin.ConfigManager.HoarderBug.ItemDeathDrop.Value)
            {
                hoarderBug.DropItemAndCallDropRPC(hoarderBug.heldItem.itemGrabbableObject.GetComponent<NetworkObject>(), false);
            }
        }

        
        /// <summary>
        /// Loops while the bug component is active and enabled. On each pass, if the bug is alive,
        /// not in a special animation and holding an item, it calls UseItemOnClient with a random
        /// on or off flag. An exception from the use is logged, so the loop keeps running.
        /// </summary>
        private IEnumerator HoarderBugUseItem()
        {
            var ai = Original as HoarderBugAI;
            if (ai == null)
            {
                yield break;
            }

            while (ai.isActiveAndEnabled)
            {
                try
                {
                    if (!ai.inSpecialAnimation && !ai.isEnemyDead && !StartOfRound.Instance.allPlayersDead)
                    {
                        if (ai.heldItem != null && ai.heldItem.itemGrabbableObject != null)
                        {
                            Plugin.Log.LogInfo("USING " + ai.heldItem?.itemGrabbableObject.itemProperties.name);
                            // Next(N) returns 0 to N-1. With N = 3, a roll of 1 or 2 switches the
                            // item on and a roll of 0 switches it off.
                            activatingItem = _rand.Next(Plugin.ConfigManager.HoarderBug.ItemUnuseChance.Value) != 0;
                            ai.heldItem.itemGrabbableObject.UseItemOnClient(activatingItem);
                        }
                    }
                }
                catch (Exception e)
                {
                    Plugin.Log.LogError(e);
                }

                // The wait is read from config each pass, so changes apply to the next wait; Max is included.
                yield return new WaitForSeconds(_rand.Next(Plugin.ConfigManager.HoarderBug.MinItemUseInterval.Value,
                    Plugin.ConfigManager.HoarderBug.MaxItemUseInterval.Value + 1));
            }
        }
    }
}
