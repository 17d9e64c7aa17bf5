/*
 * Picks a random point inside a sphere of the given radius around center, then samples the navmesh
 * within that same radius and returns the hit position.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Symbiosis.Utils
{
    public static class Util_NavMesh
    {
        public static Vector3 GetRandomPointInArea(Vector3 center, float radius)
        {
            var point = Random.insideUnitSphere * radius;
            point += center;

            NavMesh.SamplePosition(point, out var hit, radius, NavMesh.AllAreas);

            return hit.position;
        }
    }
}
