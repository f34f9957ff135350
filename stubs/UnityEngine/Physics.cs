// Stand-in for the Unity engine (UnityEngine): rigid bodies, box and capsule colliders as world
// axis-aligned boxes, and the step that moves bodies and sends the trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only Impulse is defined in this stub; Unity's ForceMode also has Force, Acceleration and
    /// VelocityChange.
    /// </summary>
    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic;
        public void AddForce(Vector3 force, ForceMode mode) { velocity += force / mass; }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        internal abstract Vector3 Size { get; }
        internal Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(Size, transform.lossyScale)); } }
        internal Rigidbody body { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Size { get { return size; } }
    }

    // Along y; its box is 2 radius wide and height tall.
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 Size { get { return new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius); } }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    internal static class PhysicsWorld
    {
        // Horizontal speed lost per second on the ground.
        const float friction = 8f;
        static Dictionary<Tuple<Collider, Collider>, bool> touching = new Dictionary<Tuple<Collider, Collider>, bool>();

        internal static void Clear() { touching.Clear(); }

        /// <summary>
        /// Unlike Unity, the step applies no gravity and no contact response, so touching bodies
        /// pass through each other. It also sends only the enter messages and OnTriggerExit, never
        /// a Stay message or OnCollisionExit.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody rb in Engine.ActiveComponents().OfType<Rigidbody>().Where(r => !r.isKinematic)) {
                rb.transform.position += rb.velocity * dt;
                Vector3 flat = new Vector3(rb.velocity.x, 0, rb.velocity.z);
                float speed = flat.magnitude;
                float slowed = Math.Max(0f, speed - friction * dt);
                rb.velocity = speed > 0 ? new Vector3(flat.x * slowed / speed, rb.velocity.y, flat.z * slowed / speed) : rb.velocity;
            }
            List<Collider> colliders = Engine.ActiveComponents().OfType<Collider>().ToList();
            foreach (Tuple<Collider, Collider> gone in touching.Keys.Where(k => !colliders.Contains(k.Item1) || !colliders.Contains(k.Item2)).ToList())
                touching.Remove(gone);
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.body, rb = b.body;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    Tuple<Collider, Collider> key = Tuple.Create(a, b);
                    bool was = touching.TryGetValue(key, out bool trigger);
                    if (Overlap(a.bounds, b.bounds)) {
                        if (was) continue;
                        trigger = a.isTrigger || b.isTrigger;
                        touching[key] = trigger;
                        if (trigger) {
                            Tell(a, ra, "OnTriggerEnter", b);
                            Tell(b, rb, "OnTriggerEnter", a);
                        } else {
                            // The contact point is the midpoint of the two box centres, where
                            // Unity reports points on the touching surfaces.
                            Vector3 point = (a.bounds.center + b.bounds.center) * 0.5f;
                            Hit(ra, rb, point);
                            Hit(rb, ra, point);
                        }
                    } else if (was) {
                        touching.Remove(key);
                        if (trigger) {
                            Tell(a, ra, "OnTriggerExit", b);
                            Tell(b, rb, "OnTriggerExit", a);
                        }
                    }
                }
            }
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
        }

        static void Tell(Collider self, Rigidbody body, string message, Collider other)
        {
            foreach (MonoBehaviour m in self.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, message, other);
            if (body != null && body.gameObject != self.gameObject)
                foreach (MonoBehaviour m in body.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, message, other);
        }

        static void Hit(Rigidbody self, Rigidbody other, Vector3 point)
        {
            if (self == null) return;
            Collision c = new Collision { gameObject = other != null ? other.gameObject : null, contacts = new[] { new ContactPoint { point = point } } };
            foreach (MonoBehaviour m in self.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, "OnCollisionEnter", c);
        }
    }
}
