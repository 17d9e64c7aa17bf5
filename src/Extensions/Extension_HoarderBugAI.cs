/*
 * Reads and writes the private waitingAtNest field of HoarderBugAI through a FieldInfo that is
 * looked up once by reflection, so Mod_HoarderBug can tell when a bug is resting at its nest.
 */
using System.Reflection;

namespace Symbiosis.Extensions
{
    public static class Extension_HoarderBugAI
    {
        public static readonly FieldInfo info_waitingAtNest =
            typeof(HoarderBugAI).GetField("waitingAtNest", BindingFlags.NonPublic | BindingFlags.Instance);

        public static void SetWaitingAtNest(this HoarderBugAI bug, bool value)
        {
            info_waitingAtNest?.SetValue(bug, value);
        }

        public static bool GetWaitingAtNest(this HoarderBugAI bug)
        {
            return (bool)info_waitingAtNest?.GetValue(bug);
        }
    }
}
