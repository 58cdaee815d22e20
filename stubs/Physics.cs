// Stand-in for the Unity engine's physics and navigation (UnityEngine, UnityEngine.AI): gravity,
// axis-aligned push-out from static solids with friction on top, contact messages, and agents that
// walk straight to their destination. Rotation is not integrated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;

        public Vector3 position
        {
            get => transform.position;
            // The setter moves the transform at once, unlike Unity, where setting
            // Rigidbody.position reaches the transform only after the next physics step.
            set => transform.position = value;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        internal Vector3 WorldCenter => transform.position + transform.rotation * center;

        internal virtual Vector3 Extents => Vector3.zero;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Vector3 Extents => size / 2;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 Extents => new Vector3(radius, radius, radius);
    }

    public class Collision
    {
        private readonly Collider collider;

        internal Collision(Collider collider)
        {
            this.collider = collider;
        }

        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    internal static class Physics
    {
        private const float ContactGap = 0.02f;
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// One fixed step: dynamic bodies fall and move, static solids push them out, then contacts
        /// that begin or end send their messages.
        /// </summary>
        internal static void Simulate()
        {
            var colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            var bodies = colliders.Select(c => c.GetComponentInParent<Rigidbody>()).ToArray();
            bool Dynamic(int i) => bodies[i] && !bodies[i].isKinematic;
            foreach (var body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                if (body.useGravity)
                {
                    body.velocity.y -= 9.81f * Time.deltaTime;
                }
                body.position += body.velocity * Time.deltaTime;
                bool resting = false;
                for (int i = 0; i < colliders.Length; i++)
                {
                    if (bodies[i] == body && !colliders[i].isTrigger)
                    {
                        for (int j = 0; j < colliders.Length; j++)
                        {
                            if (!colliders[j].isTrigger && !Dynamic(j) && bodies[j] != body)
                            {
                                resting |= PushOut(body, colliders[i], colliders[j]);
                            }
                        }
                    }
                }
                if (resting)
                {
                    body.velocity = new Vector3(body.velocity.x * 0.8f, body.velocity.y, body.velocity.z * 0.8f);
                    body.angularVelocity *= 0.8f;
                }
            }

            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    bool shareBody = bodies[i] && bodies[i] == bodies[j];
                    // A trigger touching a collider when neither side has a Rigidbody still gets
                    // messages here, unlike Unity, which needs a Rigidbody on at least one of the
                    // two.
                    bool messages = colliders[i].isTrigger || colliders[j].isTrigger || Dynamic(i) || Dynamic(j);
                    if (!shareBody && messages && Touching(colliders[i], colliders[j]))
                    {
                        touching.Add((colliders[i], colliders[j]));
                    }
                }
            }
            var entered = touching.Where(p => !contacts.Contains(p)).ToArray();
            var exited = contacts.Where(p => !touching.Contains(p) && Valid(p.Item1) && Valid(p.Item2)).ToArray();
            contacts.Clear();
            contacts.UnionWith(touching);
            foreach (var (a, b) in exited)
            {
                Send(a, b, "Exit");
                Send(b, a, "Exit");
            }
            foreach (var (a, b) in entered)
            {
                Send(a, b, "Enter");
                Send(b, a, "Enter");
            }
        }

        private static bool Valid(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>
        /// Moves the body out of the solid along the axis of least overlap and takes away the
        /// velocity into it. Returns whether the body was pushed up, so rests on top.
        /// </summary>
        private static bool PushOut(Rigidbody body, Collider mine, Collider solid)
        {
            Vector3 a = mine.WorldCenter, b = solid.WorldCenter, ea = mine.Extents, eb = solid.Extents;
            // Extents ignore rotation and scale, so both shapes are pushed apart as upright boxes
            // of their unscaled size. In Unity, collider shapes turn and scale with their
            // transform.
            var overlap = new Vector3(ea.x + eb.x - Math.Abs(a.x - b.x), ea.y + eb.y - Math.Abs(a.y - b.y), ea.z + eb.z - Math.Abs(a.z - b.z));
            if (overlap.x <= 0 || overlap.y <= 0 || overlap.z <= 0)
            {
                return false;
            }
            var normal = overlap.x < overlap.y && overlap.x < overlap.z ? new Vector3(a.x < b.x ? -1 : 1, 0, 0)
                : overlap.y < overlap.z ? new Vector3(0, a.y < b.y ? -1 : 1, 0)
                : new Vector3(0, 0, a.z < b.z ? -1 : 1);
            body.position += new Vector3(normal.x * overlap.x, normal.y * overlap.y, normal.z * overlap.z);
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0)
            {
                body.velocity -= normal * into;
            }
            return normal.y > 0;
        }

        /// <summary>
        /// Boxes by their bounds; a sphere by its distance to the other's bounds. A small gap counts.
        /// </summary>
        private static bool Touching(Collider a, Collider b)
        {
            if (b is SphereCollider)
            {
                (a, b) = (b, a);
            }
            Vector3 ca = a.WorldCenter, cb = b.WorldCenter, ea = a.Extents, eb = b.Extents;
            if (a is SphereCollider sphere)
            {
                var closest = new Vector3(Mathf.Clamp(ca.x, cb.x - eb.x, cb.x + eb.x), Mathf.Clamp(ca.y, cb.y - eb.y, cb.y + eb.y), Mathf.Clamp(ca.z, cb.z - eb.z, cb.z + eb.z));
                return (closest - ca).magnitude <= sphere.radius + ContactGap;
            }
            return Math.Abs(ca.x - cb.x) <= ea.x + eb.x + ContactGap && Math.Abs(ca.y - cb.y) <= ea.y + eb.y + ContactGap && Math.Abs(ca.z - cb.z) <= ea.z + eb.z + ContactGap;
        }

        /// <summary>
        /// A contact's message goes to the collider's object and to its body's object.
        /// </summary>
        private static void Send(Collider self, Collider other, string phase)
        {
            bool trigger = self.isTrigger || other.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            object argument = trigger ? other : new Collision(other);
            var body = self.GetComponentInParent<Rigidbody>();
            Engine.SendAll(self.gameObject, message, argument);
            if (body && body.gameObject != self.gameObject)
            {
                Engine.SendAll(body.gameObject, message, argument);
            }
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination;

        internal void Walk()
        {
            // The agent walks in a straight horizontal line at full speed, with no path,
            // acceleration or turning, and keeps its height. Unity's agent follows a path on the
            // NavMesh instead.
            var offset = destination - transform.position;
            offset.y = 0;
            float step = speed * Time.deltaTime;
            transform.position += offset.magnitude <= step ? offset : offset.normalized * step;
        }
    }
}
