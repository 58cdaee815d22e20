// Stand-in for the Unity engine's physics and navigation (UnityEngine, UnityEngine.AI). The types
// hold their fields; the fixed step and the agents' walking are simulated by Physics and NavMeshAgent.
using System.Collections.Generic;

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
            set => transform.position = value;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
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
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static void Simulate()
        {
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
        }
    }
}
