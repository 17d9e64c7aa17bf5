/*
 * Lets a stun grenade be activated while no player holds it. Instead of the normal activation, it
 * starts the no-player pin-pull routine once and stores that routine's coroutine. Activation is
 * also blocked when the pin is already pulled, is being pulled, or a pull coroutine is already
 * stored. Returning false skips the original activation.
 */
using NuclearLib.ModContent;
using Symbiosis.Extensions;
using Unity.Netcode;
using UnityEngine;

namespace Symbiosis.ModBehaviours
{
    public class Mod_StunGrenade : ModItem
    {
        public override bool PreItemActivate(bool used, bool buttonDown)
        {
            if (Original is not StunGrenadeItem item)
            {
                return true;
            }

            if (item.playerHeldBy != null)
            {
                return true;
            }

            if (item.inPullingPinAnimation || item.pinPulled)
            {
                Plugin.Log.LogInfo("STUNNADE IS ALREADY PULLED");
                return false;
            }
            
            var pullCoroutine = item.GetPullPinCoroutine();
            if (pullCoroutine != null)
            {
                Plugin.Log.LogInfo("STUNNADE IS ALREADY IN PULLING ANIMATION");
                return false;
            }
            
            Plugin.Log.LogInfo("ITEM HAS NO COROUTINE: STARTING NO PLAYER PULLING PIN ANIMATION");
            item.SetPullPinCoroutine(item.StartCoroutine(item.NoPlayerPullPinAnimation()));

            return false;
        }
    }
}
