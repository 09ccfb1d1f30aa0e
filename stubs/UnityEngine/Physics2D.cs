// Stand-in for the Unity engine: 2D physics (bodies moved by their velocity, overlap checks that
// send trigger and collision messages) and the 3D Rigidbody the wheel example spins.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        /// <summary>Linear drag: the velocity loses this fraction per second.</summary>
        public float drag;
        internal Vector2 force;
        public void AddForce(Vector2 force) => this.force += force;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 center => transform.position + Vector3.Scale(transform.lossyScale, offset);
        internal Vector2 scale => new Vector2(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 half => new Vector2(size.x * scale.x, size.y * scale.y) * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius => radius * Math.Max(scale.x, scale.y);
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
        public ContactPoint2D[] contacts;
    }

    public static class Physics2D
    {
        internal static readonly Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        /// <summary>Moves every body by its velocity, then sends OnTriggerEnter2D, OnTriggerStay2D and
        /// OnTriggerExit2D for pairs where either is a trigger and OnCollisionEnter2D for solid pairs,
        /// where one side at least has a Rigidbody2D.</summary>
        internal static void Step(float dt)
        {
            var colliders = new List<(Collider2D shape, Rigidbody2D body)>();
            foreach (GameObject g in FrameLoop.objects.ToArray())
            {
                if (!FrameLoop.Runs(g))
                    continue;
                foreach (Component c in g.components)
                    if (c is Collider2D col && col.enabled)
                        colliders.Add((col, col.GetComponentInParent<Rigidbody2D>()));
                if (g.GetComponent<Rigidbody2D>() is Rigidbody2D rb)
                {
                    // No gravity is applied in this stub, while a Unity Rigidbody2D falls under
                    // gravity by default.
                    rb.velocity += rb.force / rb.mass * dt;
                    rb.force = Vector2.zero;
                    rb.velocity *= 1f / (1f + dt * rb.drag);
                    rb.transform.position += (Vector3)(rb.velocity * dt);
                }
            }
            var now = new Dictionary<(Collider2D, Collider2D), Vector2>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, ra) = colliders[i];
                    var (b, rb) = colliders[j];
                    if ((ra == null && rb == null) || ra == rb)
                        continue;
                    if (Overlap(a, b, out Vector2 point))
                        now[(a, b)] = point;
                }
            foreach (var pair in new Dictionary<(Collider2D, Collider2D), bool>(contacts))
                if (!now.ContainsKey(pair.Key))
                {
                    contacts.Remove(pair.Key);
                    if (pair.Value)
                        Both(pair.Key.Item1, pair.Key.Item2, "OnTriggerExit2D");
                }
            foreach (var pair in now)
            {
                Collider2D a = pair.Key.Item1, b = pair.Key.Item2;
                bool trigger = a.isTrigger || b.isTrigger;
                bool entered = !contacts.ContainsKey(pair.Key);
                contacts[pair.Key] = trigger;
                if (trigger)
                    Both(a, b, entered ? "OnTriggerEnter2D" : "OnTriggerStay2D");
                else if (entered)
                {
                    var contact = new[] { new ContactPoint2D { point = pair.Value } };
                    Send(a, "OnCollisionEnter2D", new Collision2D { collider = b, contacts = contact });
                    Send(b, "OnCollisionEnter2D", new Collision2D { collider = a, contacts = contact });
                }
            }
        }

        static void Both(Collider2D a, Collider2D b, string message)
        {
            Send(a, message, b);
            Send(b, message, a);
        }

        static void Send(Collider2D to, string message, object other)
        {
            if (!FrameLoop.Runs(to.gameObject))
                return;
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour m && FrameLoop.Runs(m))
                    FrameLoop.Call(m, message, other);
        }

        // Boxes are axis-aligned; the point lies on the contact of the two shapes.
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 point)
        {
            if (a is CircleCollider2D && b is BoxCollider2D)
                return Overlap(b, a, out point);
            Vector2 ca = a.center, cb = b.center;
            if (a is BoxCollider2D boxA && b is BoxCollider2D boxB)
            {
                Vector2 ha = boxA.half, hb = boxB.half;
                float minX = Math.Max(ca.x - ha.x, cb.x - hb.x), maxX = Math.Min(ca.x + ha.x, cb.x + hb.x);
                float minY = Math.Max(ca.y - ha.y, cb.y - hb.y), maxY = Math.Min(ca.y + ha.y, cb.y + hb.y);
                point = new Vector2((minX + maxX) / 2, (minY + maxY) / 2);
                return minX <= maxX && minY <= maxY;
            }
            float rb = ((CircleCollider2D)b).worldRadius;
            if (a is BoxCollider2D box)
            {
                Vector2 h = box.half;
                point = new Vector2(Mathf.Clamp(cb.x, ca.x - h.x, ca.x + h.x), Mathf.Clamp(cb.y, ca.y - h.y, ca.y + h.y));
                return (point - cb).magnitude <= rb;
            }
            float ra = ((CircleCollider2D)a).worldRadius;
            point = ca + (cb - ca).normalized * ra;
            return (cb - ca).magnitude <= ra + rb;
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7;
        public Vector3 angularVelocity;
        /// <summary>Only the Acceleration mode is kept: the torque is added per second of the frame.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
            => angularVelocity = Vector3.ClampMagnitude(angularVelocity + torque * Time.deltaTime, maxAngularVelocity);
    }
}
