/*
 * Exposes the private pullPinCoroutine field of StunGrenadeItem by reflection, and adds a pin-pull
 * routine that needs no holding player. Mod_StunGrenade reads the field so it does not start a
 * second pull, then stores in it the coroutine that runs this routine.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Symbiosis.Extensions
{
    public static class Extension_StunGrenadeItem
    {
        public static readonly FieldInfo info_pullPinCoroutine =
            typeof(StunGrenadeItem).GetField("pullPinCoroutine", BindingFlags.NonPublic | BindingFlags.Instance);

        public static void SetPullPinCoroutine(this StunGrenadeItem item, Coroutine coroutine)
        {
            info_pullPinCoroutine?.SetValue(item, coroutine);
        }

        public static Coroutine GetPullPinCoroutine(this StunGrenadeItem item)
        {
            return (Coroutine)info_pullPinCoroutine?.GetValue(item);
        }

        public static IEnumerator NoPlayerPullPinAnimation(this StunGrenadeItem item)
        {
            item.inPullingPinAnimation = true;
            item.itemAnimator.SetTrigger("pullPin");
            item.itemAudio.PlayOneShot(item.pullPinSFX);
            WalkieTalkie.TransmitOneShotAudio(item.itemAudio, item.pullPinSFX, 0.8f);
            // The pin counts as pulled only after this one-second wait, so until then only
            // inPullingPinAnimation and the stored coroutine stop a second pull.
            yield return new WaitForSeconds(1f);
            item.inPullingPinAnimation = false;
            item.pinPulled = true;
            item.itemUsedUp = true;
        }
    }
}
