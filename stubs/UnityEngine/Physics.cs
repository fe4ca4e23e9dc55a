// Stand-in for the Unity engine's 3D physics: colliders keep what they are given, bodies move by their velocity
// every fixed step (no gravity, no collisions); ray, sphere and box
// casts and sphere overlaps test the scene's box and sphere colliders as axis-aligned boxes and spheres.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        /// <summary>
        /// Gives the collider's transform even when a Rigidbody is attached, unlike Unity, which
        /// gives the rigidbody's transform.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>Distance along the ray to where it enters this shape grown by the given extents, or -1 when missed
        /// or when the ray starts inside.</summary>
        internal virtual float Enter(Ray ray, Vector3 grow) => -1f;

        internal virtual bool Touches(Vector3 point, float reach) => false;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        Vector3 HalfExtents()
        {
            var s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }

        internal override float Enter(Ray ray, Vector3 grow)
        {
            Vector3 c = transform.TransformPoint(center), h = HalfExtents() + grow;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i] - c[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (Math.Abs(o) > h[i]) return -1f;
                    continue;
                }
                float t1 = (-h[i] - o) / d, t2 = (h[i] - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0 ? near : -1f;
        }

        internal override bool Touches(Vector3 point, float reach)
        {
            Vector3 c = transform.TransformPoint(center), h = HalfExtents();
            var nearest = Vector3.Min(Vector3.Max(point, c - h), c + h);
            return (nearest - point).sqrMagnitude <= reach * reach;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        float WorldRadius()
        {
            var s = transform.lossyScale;
            return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        internal override float Enter(Ray ray, Vector3 grow)
        {
            float r = WorldRadius() + Math.Max(grow.x, Math.Max(grow.y, grow.z));
            var o = ray.origin - transform.TransformPoint(center);
            float b = Vector3.Dot(o, ray.direction), c = o.sqrMagnitude - r * r;
            if (c <= 0) return -1f;
            float disc = b * b - c;
            if (disc < 0) return -1f;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 ? t : -1f;
        }

        internal override bool Touches(Vector3 point, float reach)
        {
            float r = WorldRadius() + reach;
            return (transform.TransformPoint(center) - point).sqrMagnitude <= r * r;
        }
    }

    /// <summary>
    /// Casts and overlaps never find a mesh collider in this stub, since it keeps the base shape
    /// tests that always miss, unlike Unity, which tests rays and overlaps against the mesh.
    /// </summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Collision { }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static Collider[] Colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0).ToArray();

        static bool Cast(Ray ray, Vector3 grow, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            float best = maxDistance;
            foreach (var c in Colliders(layerMask))
            {
                float t = c.Enter(ray, grow);
                if (t < 0 || t > best) continue;
                best = t;
                hit = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) };
            }
            return hit.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray, Vector3.zero, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(new Ray(origin, direction), Vector3.one * radius, out hitInfo, maxDistance, layerMask);

        /// <summary>The box is swept unrotated: orientation is not taken into account.</summary>
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(new Ray(center, direction), halfExtents, out hitInfo, maxDistance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0) =>
            Colliders(layerMask).Where(c => c.Touches(position, radius)).ToArray();

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where it stops the two colliders from colliding
        /// with each other.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2) { }
    }
}
