/*
 * Finds hoarding bugs in the scene. One helper finds the bug carrying a given item that no player
 * holds, and the other sizes a nest by how many bugs share its position.
 */
using System.Linq;
using UnityEngine;

namespace Symbiosis.Utils
{
    public static class Util_HoarderBug
    {
        public static HoarderBugAI FindHoarderBug(GrabbableObject item)
        {
            if (item.playerHeldBy != null)
            {
                return null;
            }
            
            var bugs = Object.FindObjectsByType<HoarderBugAI>(FindObjectsSortMode.None);
            foreach (var bug in bugs)
            {
                if (bug == null || bug.heldItem == null)
                {
                    continue;
                }

                if (bug.heldItem.itemGrabbableObject != item)
                {
                    continue;
                }
                
                return bug;
            }

            return null;
        }

        public static float GetNestSize(HoarderBugAI hoarderBug)
        {
            var bugs = Object.FindObjectsOfType<HoarderBugAI>();
            var count = bugs.Count(x => x.nestPosition == hoarderBug.nestPosition);
            // The radius is 1 plus 0.5 per bug at that nest, the asking bug included. For example,
            // three bugs give 3 * 0.5 + 1 = 2.5 units.
            return count * 0.5f + 1f;
        }
    }
}
