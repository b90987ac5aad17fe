using UnityEngine;

namespace Assets.Scripts.Core.RayCaster
{
    /// <summary>
    /// Line-of-sight checks.
    /// </summary>
    public static class RaycastHelper
    {
        /// <summary>
        /// Colour of the debug line of the next rays; callers switch it per search.
        /// </summary>
        public static Color RaycastColor = Color.yellow;

        /// <summary>
        /// Casts a ray from "from" to "to" against the colliders of the mask and answers true when
        /// the first collider it meets belongs to target (the target itself or an object below it).
        /// Colliders around "from" (the caster's own) do not block, as Unity's raycasts do not hit
        /// a collider they start in; a target that holds "from" counts as met.
        /// </summary>
        public static bool RaycastPingOneObject(Vector3 from, Vector3 to, Transform target, int mask)
        {
            if (target == null)
            {
                return false;
            }
            Vector3 direction = to - from;
            float distance = direction.magnitude;
            if (distance <= 0f)
            {
                return true;
            }
            RaycastHit[] hits = Physics.RaycastAll(new Ray(from, direction), distance, mask);
            for (int i = 0; i < hits.Length; i++)
            {
                Transform hit = hits[i].transform;
                if (hit == target || hit.IsChildOf(target))
                {
                    return true;
                }
                if (!hits[i].collider.bounds.Contains(from))
                {
                    return false;
                }
            }
            return false;
        }
    }
}
