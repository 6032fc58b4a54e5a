// Stand-in for the Unity engine's physics module: colliders with world shapes and layers, overlap queries, and a Rigidbody stepped in FixedUpdate (no collisions).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }
        public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    // A collider's solid in world space: an oriented box (ax != null) or a segment a-b swept by radius r.
    internal sealed class PhysicsShape
    {
        Vector3 c, a, b; Vector3[] ax; float[] h; float r;

        internal static PhysicsShape Box(Vector3 c, Quaternion q, Vector3 half) =>
            new PhysicsShape { c = c, ax = new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward }, h = new[] { Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z) } };
        internal static PhysicsShape Segment(Vector3 a, Vector3 b, float r) => new PhysicsShape { a = a, b = b, c = (a + b) * 0.5f, r = r };

        internal Bounds Bounds()
        {
            if (ax == null) return new Bounds(c, new Vector3(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y), Mathf.Abs(b.z - a.z)) + Vector3.one * (2 * r));
            Vector3 e = Vector3.zero;
            for (int i = 0; i < 3; i++) e += new Vector3(Mathf.Abs(ax[i].x), Mathf.Abs(ax[i].y), Mathf.Abs(ax[i].z)) * h[i];
            return new Bounds(c, e * 2f);
        }

        // Distance from p to the solid (0 inside).
        float Distance(Vector3 p)
        {
            if (ax == null)
            {
                Vector3 ab = b - a;
                float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude) : 0;
                return Mathf.Max(0, (p - (a + ab * t)).magnitude - r);
            }
            float s = 0;
            for (int i = 0; i < 3; i++) { float e = Mathf.Max(0, Mathf.Abs(Vector3.Dot(p - c, ax[i])) - h[i]); s += e * e; }
            return Mathf.Sqrt(s);
        }

        internal bool Overlaps(PhysicsShape o)
        {
            if (ax != null && o.ax != null) return BoxesOverlap(o);
            PhysicsShape s = ax == null ? this : o, t = s == this ? o : this;
            // The distance to a convex solid along the segment is convex: ternary search for its minimum.
            float lo = 0, hi = 1;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                if (t.Distance(Vector3.Lerp(s.a, s.b, m1)) <= t.Distance(Vector3.Lerp(s.a, s.b, m2))) hi = m2; else lo = m1;
            }
            return t.Distance(Vector3.Lerp(s.a, s.b, lo)) <= s.r;
        }

        // Separating axis test of two oriented boxes.
        bool BoxesOverlap(PhysicsShape o)
        {
            var axes = new List<Vector3>(ax);
            axes.AddRange(o.ax);
            foreach (var u in ax) foreach (var v in o.ax) axes.Add(Vector3.Cross(u, v));
            foreach (var l in axes)
            {
                if (l.sqrMagnitude < 1e-8f) continue;
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++) { ra += h[i] * Mathf.Abs(Vector3.Dot(ax[i], l)); rb += o.h[i] * Mathf.Abs(Vector3.Dot(o.ax[i], l)); }
                if (Mathf.Abs(Vector3.Dot(o.c - c, l)) > ra + rb) return false;
            }
            return true;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Bounds bounds => WorldShape()?.Bounds() ?? new Bounds(transform.position, Vector3.zero);
        internal virtual PhysicsShape WorldShape() => null;
        internal static float MaxAbs(Vector3 v) => Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z)));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override PhysicsShape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            return PhysicsShape.Box(transform.TransformPoint(center), transform.rotation, new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) * 0.5f);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override PhysicsShape WorldShape()
        {
            Vector3 c = transform.TransformPoint(center);
            return PhysicsShape.Segment(c, c, radius * MaxAbs(transform.lossyScale));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override PhysicsShape WorldShape()
        {
            Vector3 s = transform.lossyScale, axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
            float along = Mathf.Abs(direction == 0 ? s.x : direction == 1 ? s.y : s.z);
            float r = radius * Mathf.Max(Mathf.Abs(direction == 0 ? s.y : s.x), Mathf.Abs(direction == 2 ? s.y : s.z));
            Vector3 c = transform.TransformPoint(center), half = transform.rotation * axis * Mathf.Max(0, height * along * 0.5f - r);
            return PhysicsShape.Segment(c - half, c + half, r);
        }
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Overlap(PhysicsShape.Segment(position, position, radius), layerMask);
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers) =>
            Overlap(PhysicsShape.Box(center, orientation, halfExtents), layerMask);

        // Enabled colliders of active objects on the mask's layers, triggers included.
        static Collider[] Overlap(PhysicsShape query, int layerMask)
        {
            var hits = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var s = c.WorldShape();
                if (s != null && query.Overlaps(s)) hits.Add(c);
            }
            return hits.ToArray();
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float maxAngularVelocity { get; set; } = 7f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>
        /// Velocity and angular velocity change at once here, whereas Unity collects added forces
        /// and torques and applies them at the next physics step, so in Unity, reading velocity
        /// right after the call still gives the old value.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(transform.TransformDirection(torque), mode);

        // Inertia is taken as the mass on every axis.
        Vector3 Change(Vector3 f, ForceMode mode) =>
            mode == ForceMode.Force ? f * (Time.fixedDeltaTime / mass) : mode == ForceMode.Acceleration ? f * Time.fixedDeltaTime : mode == ForceMode.Impulse ? f / mass : f;

        static Vector3 Free(Vector3 v, int frozen) => new Vector3((frozen & 1) != 0 ? 0 : v.x, (frozen & 2) != 0 ? 0 : v.y, (frozen & 4) != 0 ? 0 : v.z);

        /// <summary>
        /// No drag or angular drag is applied, and neither property exists here, whereas Unity's
        /// bodies default to an angular drag of 0.05 that slows their spin on each step.
        /// </summary>
        void FixedUpdate()
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            velocity = Free(useGravity ? velocity + Physics.gravity * dt : velocity, (int)constraints >> 1);
            transform.position += velocity * dt;
            Vector3 w = Free(angularVelocity, (int)constraints >> 4);
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            angularVelocity = w;
            if (w.sqrMagnitude > 0) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * transform.rotation;
        }
    }
}
