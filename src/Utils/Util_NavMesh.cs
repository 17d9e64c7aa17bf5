using UnityEngine;
using UnityEngine.AI;

namespace Symbiosis.Utils
{
    public static class Util_NavMesh
    {
        /// <summary>
        /// Picks a random point within radius of center and snaps it to the navmesh. If sampling
        /// fails, hit stays default and the result is not a real nearby point.
        /// </summary>
        public static Vector3 GetRandomPointInArea(Vector3 center, float radius)
        {
            var vector3 = Random.insideUnitSphere * radius;
            vector3 += center;

            NavMesh.SamplePosition(vector3, out var hit, radius, NavMesh.AllAreas);

            return hit.position;
        }
    }
}
