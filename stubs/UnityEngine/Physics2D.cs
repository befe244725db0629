// Stand-in for Unity's 2D physics (UnityEngine: Rigidbody2D, Collider2D, BoxCollider2D,
// Collision2D, Physics2D, RaycastHit2D, LayerMask). It is not Unity's physics engine: boxes
// without rotation, gravity, landing on top of a collider, contact and trigger messages and
// raycasts, written from what src/ calls. Layer names come from ProjectSettings/TagManager.asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Impulse
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Vector2 velocity { get; set; }

        public float gravityScale { get; set; } = 1;

        public bool isKinematic { get; set; }

        /// <summary>
        /// An impulse changes the velocity of a body of unit mass.
        /// </summary>
        public void AddForce(Vector2 p_force, ForceMode2D p_mode)
        {
            // The mode argument is ignored and there is no mass, so the force is always added
            // straight to the velocity. Unity divides an impulse by the body's mass.
            velocity += p_force;
        }
    }

    public abstract class Collider2D : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>
        /// The nearest body up the parents.
        /// </summary>
        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var current = transform; current != null; current = current.parent)
                {
                    var body = current.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }

                return null;
            }
        }

        internal abstract Vector2 Min { get; }
        internal abstract Vector2 Max { get; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        private Vector2 Half
        {
            get
            {
                var scale = transform.lossyScale;
                return new Vector2(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y)) * 0.5f;
            }
        }

        internal override Vector2 Min => (Vector2) transform.position - Half;
        internal override Vector2 Max => (Vector2) transform.position + Half;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public sealed class Collision2D
    {
        internal Collision2D(Collider2D p_collider, Vector2 p_point)
        {
            collider = p_collider;
            // This gives a single contact point, the centre of the overlap box that Send works
            // out. Unity reports the contact points its solver finds, which can be more than one.
            contacts = new[] { new ContactPoint2D { point = p_point } };
        }

        /// <summary>
        /// The other collider of the contact.
        /// </summary>
        public Collider2D collider { get; }

        public GameObject gameObject => collider.gameObject;

        public ContactPoint2D[] contacts { get; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Vector2 point { get; internal set; }
    }

    public static class LayerMask
    {
        private static string[] m_layers;

        /// <summary>
        /// Reads the layer names from the project's TagManager.asset, as Unity's project settings
        /// hold them; a name that is not there adds nothing.
        /// </summary>
        public static int GetMask(params string[] p_layerNames)
        {
            m_layers ??= ReadLayers();
            var mask = 0;
            foreach (var layerName in p_layerNames)
            {
                var index = Array.IndexOf(m_layers, layerName);
                if (index >= 0) mask |= 1 << index;
            }

            return mask;
        }

        private static string[] ReadLayers()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
            return File.ReadLines(path)
                .SkipWhile(p_line => p_line.Trim() != "layers:")
                .Skip(1)
                .TakeWhile(p_line => p_line.StartsWith("  - ") || p_line == "  -")
                .Select(p_line => p_line.Length > 4 ? p_line.Substring(4).Trim() : "")
                .ToArray();
        }
    }

    public static class Physics2D
    {
        private const float c_gravity = 9.81f;
        private const float c_touch = 0.001f;

        private static readonly HashSet<(Collider2D, Collider2D)> m_contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            m_contacts.Clear();
        }

        private static IEnumerable<Collider2D> Colliders()
        {
            return Host.Live<Collider2D>();
        }

        /// <summary>
        /// The nearest collider on the mask along the ray; a collider that holds the origin is
        /// skipped, as with queriesStartInColliders off.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 p_origin, Vector2 p_direction, float p_distance, int p_layerMask)
        {
            var hit = new RaycastHit2D();
            var length = p_direction.magnitude;
            if (length == 0) return hit;
            var direction = p_direction * (1 / length);
            var nearest = p_distance;

            foreach (var collider in Colliders())
            {
                if ((p_layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                Vector2 min = collider.Min, max = collider.Max;
                if (p_origin.x >= min.x && p_origin.x <= max.x && p_origin.y >= min.y && p_origin.y <= max.y) continue;

                var enter = Entry(p_origin.x, direction.x, min.x, max.x, Entry(p_origin.y, direction.y, min.y, max.y, (0f, float.MaxValue)));
                if (enter.Item1 > enter.Item2 || enter.Item1 > nearest) continue;
                nearest = enter.Item1;
                hit.collider = collider;
                hit.point = p_origin + direction * nearest;
            }

            return hit;
        }

        private static (float, float) Entry(float p_origin, float p_direction, float p_min, float p_max, (float, float) p_range)
        {
            if (p_direction == 0)
                return p_origin < p_min || p_origin > p_max ? (1, 0) : p_range;
            float t1 = (p_min - p_origin) / p_direction, t2 = (p_max - p_origin) / p_direction;
            return (Math.Max(p_range.Item1, Math.Min(t1, t2)), Math.Min(p_range.Item2, Math.Max(t1, t2)));
        }

        /// <summary>
        /// One step: gravity and velocity move each dynamic body, a falling body stops on the top
        /// of a solid collider it meets, then contacts and triggers get their messages.
        /// </summary>
        internal static void Step(float p_deltaTime)
        {
            foreach (var body in Host.Live<Rigidbody2D>().Where(p_body => !p_body.isKinematic))
            {
                body.velocity += Vector2.down * (body.gravityScale * c_gravity * p_deltaTime);
                var delta = body.velocity * p_deltaTime;
                if (delta.y < 0 && Landing(body, delta, out var drop))
                {
                    delta.y = drop;
                    body.velocity = new Vector2(body.velocity.x, 0);
                }

                // Only downward motion is cut short. Sideways and upward moves pass through solid
                // colliders, where Unity's solver would stop them.
                body.position += delta;
            }

            SendContacts();
        }

        private static bool Landing(Rigidbody2D p_body, Vector2 p_delta, out float p_drop)
        {
            var solids = Colliders().Where(p_collider => !p_collider.isTrigger).ToList();
            var found = false;
            p_drop = p_delta.y;
            foreach (var own in solids.Where(p_collider => p_collider.attachedRigidbody == p_body))
            {
                Vector2 min = own.Min + new Vector2(p_delta.x, 0), max = own.Max + new Vector2(p_delta.x, 0);
                foreach (var other in solids.Where(p_collider => p_collider.attachedRigidbody != p_body))
                {
                    if (other.Max.x <= min.x + c_touch || other.Min.x >= max.x - c_touch) continue;
                    var drop = other.Max.y - min.y;
                    if (drop > c_touch || drop < p_drop) continue;
                    p_drop = drop;
                    found = true;
                }
            }

            return found;
        }

        private static void SendContacts()
        {
            var colliders = Colliders().ToList();
            var current = new HashSet<(Collider2D, Collider2D)>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    // Any pair that has at least one body gets messages, and kinematic bodies
                    // count. By default Unity sends no collision messages between a kinematic body
                    // and a static or kinematic collider.
                    if (bodyA == null && bodyB == null || bodyA == bodyB || !Touching(a, b)) continue;
                    current.Add((a, b));
                    Send(a, b, m_contacts.Contains((a, b)) ? "Stay" : "Enter");
                }
            }

            foreach (var pair in m_contacts.Where(p_pair => !current.Contains(p_pair) && p_pair.Item1 && p_pair.Item2))
            {
                Send(pair.Item1, pair.Item2, "Exit");
            }

            m_contacts.Clear();
            m_contacts.UnionWith(current);
        }

        private static bool Touching(Collider2D p_a, Collider2D p_b)
        {
            return p_a.Min.x <= p_b.Max.x + c_touch && p_b.Min.x <= p_a.Max.x + c_touch &&
                   p_a.Min.y <= p_b.Max.y + c_touch && p_b.Min.y <= p_a.Max.y + c_touch;
        }

        /// <summary>
        /// Each side's message goes to its collider's object and, where different, to its body's.
        /// </summary>
        private static void Send(Collider2D p_a, Collider2D p_b, string p_phase)
        {
            var trigger = p_a.isTrigger || p_b.isTrigger;
            var min = new Vector2(Math.Max(p_a.Min.x, p_b.Min.x), Math.Max(p_a.Min.y, p_b.Min.y));
            var max = new Vector2(Math.Min(p_a.Max.x, p_b.Max.x), Math.Min(p_a.Max.y, p_b.Max.y));
            var point = (min + max) * 0.5f;
            foreach (var (self, other) in new[] { (p_a, p_b), (p_b, p_a) })
            {
                var message = trigger ? $"OnTrigger{p_phase}2D" : $"OnCollision{p_phase}2D";
                object argument = trigger ? other : new Collision2D(other, point);
                var targets = new[] { self.gameObject, self.attachedRigidbody?.gameObject };
                foreach (var target in targets.Where(p_target => p_target != null).Distinct())
                {
                    Host.SendMessage(target, message, argument);
                }
            }
        }
    }
}
