// Stand-in for the engine's physics, plain: axis-aligned boxes; gravity, forces and drag on
// non-kinematic rigidbodies; a body that overlaps a solid box is pushed back out along the
// shallowest axis within a small slop (so a resting body trembles as the engine's solver makes
// it), with OnCollisionEnter/Exit; OnTriggerEnter when a rigidbody's box enters a trigger box;
// Raycast against solid boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        internal virtual (Vector3 min, Vector3 max) Box() => (transform.position, transform.position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override (Vector3 min, Vector3 max) Box()
        {
            var c = transform.TransformPoint(center);
            var s = Vector3.Scale(transform.lossyScale, size);
            var half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
            return (c - half, c + half);
        }
    }

    public class Rigidbody : Component
    {
        internal Vector3 force;
        internal readonly HashSet<Collider> contacts = new HashSet<Collider>();
        internal readonly HashSet<Collider> triggers = new HashSet<Collider>();

        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
        public float drag { get; set; }
        public Vector3 position => transform.position;

        /// <summary>
        /// Moves the transform at once, whereas the engine applies the move during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 target) => transform.position = target;

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            // Neither mode divides by mass, because this stub's body has none, so a force acts as
            // on the engine's default mass of 1.
            if (mode == ForceMode.Impulse) velocity += f;
            else force += f;
        }

        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * f, mode);
    }

    public class Collision
    {
        internal Collision(Collider c) { collider = c; }

        public Collider collider { get; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 normal;
        public Collider collider;
        public Transform transform => collider ? collider.transform : null;
    }

    public static class Physics
    {
        const float Slop = 0.01f;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static List<T> Active<T>() where T : Component =>
            EngineLoop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        internal static void Simulate(float dt)
        {
            var colliders = Active<Collider>();
            foreach (var rb in Active<Rigidbody>())
            {
                if (!rb || !rb.gameObject.activeInHierarchy) continue;
                if (!rb.isKinematic)
                {
                    var v = rb.velocity + (rb.useGravity ? gravity * dt : Vector3.zero) + rb.force * dt;
                    rb.velocity = v * Mathf.Clamp01(1f - rb.drag * dt);
                    rb.transform.position += rb.velocity * dt;
                }
                rb.force = Vector3.zero;
                var own = rb.GetComponent<Collider>();
                if (own == null) continue;
                foreach (var other in colliders)
                {
                    if (other.gameObject == rb.gameObject || !other.gameObject.activeInHierarchy) continue;
                    bool overlaps = Overlap(own.Box(), other.Box(), out var axis, out var depth, out var sign);
                    if (other.isTrigger)
                    {
                        // Leaving a trigger only forgets it and sends no OnTriggerExit, unlike the
                        // engine, which does send one.
                        if (!overlaps) rb.triggers.Remove(other);
                        else if (rb.triggers.Add(other))
                        {
                            other.gameObject.SendMessage("OnTriggerEnter", own);
                            rb.gameObject.SendMessage("OnTriggerEnter", other);
                        }
                        continue;
                    }
                    if (!overlaps)
                    {
                        if (rb.contacts.Remove(other)) rb.gameObject.SendMessage("OnCollisionExit", new Collision(other));
                        continue;
                    }
                    if (!rb.isKinematic && depth > Slop)
                    {
                        var push = Vector3.zero;
                        push[axis] = sign * (depth - Slop * 0.5f);
                        rb.transform.position += push;
                        var v = rb.velocity;
                        if (v[axis] * sign < 0) v[axis] = 0;
                        rb.velocity = v;
                    }
                    // OnCollisionEnter reaches only the rigidbody's object, and kinematic bodies
                    // get it too, whereas the engine sends it to both objects and sends none for a
                    // kinematic body touching a static collider.
                    if (rb.contacts.Add(other)) rb.gameObject.SendMessage("OnCollisionEnter", new Collision(other));
                }
                rb.contacts.RemoveWhere(c => !c || !c.gameObject.activeInHierarchy);
                rb.triggers.RemoveWhere(c => !c || !c.gameObject.activeInHierarchy);
            }
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b, out int axis, out float depth, out float sign)
        {
            axis = 0; depth = float.MaxValue; sign = 1;
            for (int i = 0; i < 3; i++)
            {
                float up = b.max[i] - a.min[i], down = a.max[i] - b.min[i];
                if (up <= 0 || down <= 0) return false;
                if (Math.Min(up, down) < depth)
                {
                    axis = i;
                    depth = Math.Min(up, down);
                    sign = up < down ? 1 : -1;
                }
            }
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Active<Collider>())
            {
                if (c.isTrigger) continue;
                var (min, max) = c.Box();
                float enter = 0, exit = float.MaxValue;
                int face = -1;
                bool inside = true, miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (o < min[i] || o > max[i]) inside = false;
                    if (Math.Abs(d) < 1e-8f)
                    {
                        if (o < min[i] || o > max[i]) miss = true;
                        continue;
                    }
                    float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > enter) { enter = t1; face = i; }
                    exit = Math.Min(exit, t2);
                    if (enter > exit) miss = true;
                }
                if (miss || inside || face < 0 || enter > best) continue;
                best = enter;
                found = true;
                var normal = Vector3.zero;
                normal[face] = ray.direction[face] > 0 ? -1 : 1;
                hitInfo = new RaycastHit { distance = enter, normal = normal, collider = c };
            }
            return found;
        }
    }
}
