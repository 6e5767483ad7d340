// Stand-in for Unity's physics: box colliders, trigger contacts (run by Engine.cs) and raycasts. Boxes stay
// aligned with the world axes; there are no rigid bodies and no forces.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal (Vector3 min, Vector3 max) Bounds()
        {
            var c = transform.position + transform.rotation * center;
            var half = size / 2f;
            return (c - half, c + half);
        }
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Only the hit's transform is filled in here, unlike Unity's RaycastHit, which also gives
        /// the point, normal, distance and collider.
        /// </summary>
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The nearest box on a layer in the mask that the ray enters within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var d = direction / direction.magnitude;
            float best = float.PositiveInfinity;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>().Where(b => (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                var (min, max) = box.Bounds();
                float enter = 0f, exit = float.PositiveInfinity;
                float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    if (Math.Abs(dir[i]) < 1e-9f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) exit = -1f;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter <= exit && enter > 0f && enter <= maxDistance && enter < best)
                {
                    best = enter;
                    hitInfo = new RaycastHit { transform = box.transform };
                }
            }
            return hitInfo.transform is not null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);
    }
}
