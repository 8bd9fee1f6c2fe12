// Stand-in for the Unity engine: plain physics. Gravity moves rigidbodies, boxes are hit by rays and
// a trigger is told when a moving body's box first overlaps it. No collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true, isKinematic;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        internal readonly HashSet<Collider> touching = new HashSet<Collider>();

        internal virtual bool GetBounds(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        /// <summary>The world box: centre and size through the transform's position and scales.</summary>
        internal override bool GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 half = new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), System.Math.Abs(size.z * s.z)) * 0.5f;
            Vector3 c = transform.position + Vector3.Scale(s, center);
            min = c - half;
            max = c + half;
            return true;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static IEnumerable<Collider> Colliders()
        {
            return Engine.AllComponents().OfType<Collider>().Where(c => c.gameObject.activeInHierarchy);
        }

        /// <summary>The nearest box that the ray enters within the distance (rays here run along the camera's +z).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (Collider c in Colliders())
            {
                if (!c.GetBounds(out Vector3 min, out Vector3 max))
                    continue;
                Vector3 o = ray.origin;
                if (o.x < min.x || o.x > max.x || o.y < min.y || o.y > max.y || max.z < o.z)
                    continue;
                float d = System.Math.Max(0, min.z - o.z);
                if (d <= distance && d < hitInfo.distance)
                    hitInfo = new RaycastHit { distance = d, point = new Vector3(o.x, o.y, o.z + d), transform = c.transform };
            }
            return hitInfo.transform != null;
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in Engine.AllComponents().OfType<Rigidbody>().Where(b => b.gameObject.activeInHierarchy && !b.isKinematic).ToList())
            {
                if (body.useGravity)
                    body.velocity = body.velocity + gravity * dt;
                body.transform.position = body.transform.position + body.velocity * dt;
                body.transform.Rotate(body.angularVelocity * (dt * Mathf.Rad2Deg));
            }

            var colliders = Colliders().ToList();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                if (!trigger.GetBounds(out Vector3 tmin, out Vector3 tmax))
                    continue;
                foreach (Collider other in colliders)
                {
                    if (other == trigger || other.rigidbody == null || !other.GetBounds(out Vector3 min, out Vector3 max))
                        continue;
                    bool overlaps = min.x <= tmax.x && max.x >= tmin.x && min.y <= tmax.y && max.y >= tmin.y && min.z <= tmax.z && max.z >= tmin.z;
                    if (overlaps && trigger.touching.Add(other))
                        foreach (Component c in trigger.gameObject.components.ToArray())
                            Engine.Send(c, "OnTriggerEnter", other);
                    else if (!overlaps)
                        trigger.touching.Remove(other);
                }
            }
        }
    }
}
