// Stand-in for the game engine's physics, kept plain: bodies move by their velocity and gravity,
// colliders are axis-aligned boxes in world space, a moving body is pushed out of solid colliders
// that have no moving body, overlaps that begin send OnTriggerEnter or OnCollisionEnter, and
// rays hit the nearest box. Written for this project; not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    /// <summary>
    /// In Unity Impulse is 1, VelocityChange 2 and Acceleration 5, unlike the 1, 2 and 3 here, so a
    /// mode stored or cast as a number differs.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public RigidbodyConstraints constraints;
        internal Vector3? moveTo;

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }

        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }

        // A body on an inactive object is out of the simulation: a move asked of it is dropped.
        public void MovePosition(Vector3 p)
        {
            if (gameObject.activeInHierarchy) moveTo = p;
        }

        /// <summary>
        /// Velocity changes at once and can be read back before the next step, whereas Unity
        /// applies the force during the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            velocity += mode switch
            {
                ForceMode.Impulse => force / mass,
                ForceMode.VelocityChange => force,
                ForceMode.Acceleration => force * dt,
                _ => force * dt / mass,
            };
        }

        /// <summary>
        /// The point is ignored and no torque results, whereas Unity also turns the body when the
        /// point is off its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
        internal virtual (Vector3 min, Vector3 max) Bounds() => (transform.position, transform.position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box stays axis-aligned however the transform rotates, whereas Unity's box turns with
        /// its object.
        /// </summary>
        internal override (Vector3, Vector3) Bounds()
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 s = Vector3.Scale(size, transform.lossyScale);
            Vector3 h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
            return (c - h, c + h);
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        const float Contact = 0.01f;

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            var key = (Math.Min(a, b), Math.Max(a, b));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int a, int b) => ignored.Contains((Math.Min(a, b), Math.Max(a, b)));

        internal static void Clear() => touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders() =>
            World.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed);

        static bool Moving(Rigidbody rb) => rb != null && !rb.isKinematic;

        /// <summary>
        /// Rotation is never simulated, and a moving body is never pushed out of another moving
        /// body, only sent OnCollisionEnter, whereas Unity rotates bodies and resolves contacts
        /// between them.
        /// </summary>
        internal static void Step(float dt)
        {
            var bodies = World.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Rigidbody>().ToArray();
            foreach (var rb in bodies)
            {
                if (rb.moveTo is Vector3 p) { rb.transform.position = p; rb.moveTo = null; }
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                var frozen = rb.constraints;
                if ((frozen & RigidbodyConstraints.FreezePositionX) != 0) rb.velocity.x = 0;
                if ((frozen & RigidbodyConstraints.FreezePositionY) != 0) rb.velocity.y = 0;
                if ((frozen & RigidbodyConstraints.FreezePositionZ) != 0) rb.velocity.z = 0;
                rb.transform.position += rb.velocity * dt;
            }

            var all = Colliders().Select(c => (c, rb: c.attachedRigidbody)).ToArray();
            // A moving body is pushed out of solid boxes that have no moving body.
            foreach (var (c, rb) in all.Where(x => Moving(x.rb) && !x.c.isTrigger))
                foreach (var (o, orb) in all)
                {
                    if (o == c || o.isTrigger || Moving(orb) || Ignored(c, o)) continue;
                    var (amin, amax) = c.Bounds();
                    var (bmin, bmax) = o.Bounds();
                    PushOut(rb, amin, amax, bmin, bmax);
                }

            var now = new List<(Collider, Collider)>();
            var bounds = all.ToDictionary(x => x.c, x => x.c.Bounds());
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    var (a, arb) = all[i];
                    var (b, brb) = all[j];
                    if (arb == null && brb == null || arb == brb || Ignored(a, b)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Moving(arb) && !Moving(brb)) continue;
                    if (Overlap(bounds[a], bounds[b])) now.Add((a, b));
                }
            // In the order of the colliders, so that a run repeats.
            var begun = now.Where(p => !touching.Contains(p)).ToArray();
            touching = now.ToHashSet();
            // Only Enter messages are sent, never the Stay or Exit ones Unity also sends.
            foreach (var (a, b) in begun)
            {
                if (a.destroyed || b.destroyed) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter", new Collision { collider = b });
                    Send(b, "OnCollisionEnter", new Collision { collider = a });
                }
            }
        }

        static void Send(Collider to, string message, object arg)
        {
            // Disabled behaviours get nothing, whereas Unity also sends these messages to disabled
            // MonoBehaviours.
            if (!to.gameObject.activeInHierarchy) return;
            foreach (var b in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (b.live) Messages.Send(b, message, arg);
        }

        static bool Ignored(Collider a, Collider b) => GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x + Contact && b.min.x < a.max.x + Contact &&
            a.min.y < b.max.y + Contact && b.min.y < a.max.y + Contact &&
            a.min.z < b.max.z + Contact && b.min.z < a.max.z + Contact;

        static void PushOut(Rigidbody rb, Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            float[] push = { bmax.x - amin.x, amax.x - bmin.x, bmax.y - amin.y, amax.y - bmin.y, bmax.z - amin.z, amax.z - bmin.z };
            if (push.Any(p => p <= 0)) return;
            int face = Array.IndexOf(push, push.Min());
            float depth = face % 2 == 0 ? push[face] : -push[face];
            Vector3 move = face < 2 ? new Vector3(depth, 0, 0) : face < 4 ? new Vector3(0, depth, 0) : new Vector3(0, 0, depth);
            rb.transform.position += move;
            if (face < 2 && rb.velocity.x * depth < 0) rb.velocity.x = 0;
            else if (face >= 2 && face < 4 && rb.velocity.y * depth < 0) rb.velocity.y = 0;
            else if (face >= 4 && rb.velocity.z * depth < 0) rb.velocity.z = 0;
        }

        /// <summary>
        /// No layer is skipped, whereas Unity's default query leaves out the Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (var c in Colliders())
            {
                var (min, max) = c.Bounds();
                if (Inside(ray.origin, min, max)) continue;
                if (Slab(ray, min, max, out float t) && t <= maxDistance && t < best)
                {
                    best = t;
                    hit = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t };
                }
            }
            return hit.collider != null;
        }

        static bool Inside(Vector3 p, Vector3 min, Vector3 max) =>
            p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;

        static bool Slab(Ray r, Vector3 min, Vector3 max, out float t)
        {
            float tmin = 0, tmax = float.MaxValue;
            float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) { t = 0; return false; }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) { t = 0; return false; }
            }
            t = tmin;
            return true;
        }
    }
}
