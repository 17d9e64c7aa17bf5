/*
 * Handles activation of an extension ladder that no player holds. On the owning client it finds
 * the hoarding bug carrying the ladder and makes that bug drop it at its floor position, outside
 * the nest. Returning true lets the normal activation run, and returning false skips it.
 */
using GameNetcodeStuff;
using NuclearLib.ModContent;
using Symbiosis.Utils;
using Unity.Netcode;
using UnityEngine;

namespace Symbiosis.ModBehaviours
{
    public class Mod_ExtensionLadder : ModItem
    {
        public override bool PreItemActivate(bool used, bool buttonDown)
        {
            if (Original is not ExtensionLadderItem item)
            {
                return true;
            }
            
            if (item.playerHeldBy != null)
            {
                return true;
            }
            
            Plugin.Log.LogInfo("ITEM IS NOT HELD BY PLAYER");

            // Only the network owner issues the drop, so on other clients the normal activation
            // runs.
            if (!item.IsOwner)
            {
                return true;
            }
            
            Plugin.Log.LogInfo("ITEM IS OWNER");

            var ai = Util_HoarderBug.FindHoarderBug(item);
            if (ai == null)
            {
                Plugin.Log.LogInfo("NO BUG FOUND");
                return false;
            }
            
            Plugin.Log.LogInfo("DROPPING LADDER");
            ai.DropItem(item.GetComponent<NetworkObject>(), item.GetItemFloorPosition(), false);
            
            return false;
        }
    }
}
