// Stand-in for the Unity engine's core (UnityEngine): objects, components, transforms, behaviours,
// coroutines, scenes and the frame loop. Not Unity: a plain host that lets the game's scripts run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Only a GameObject is destroyed here, at once and without OnDestroy; any other object is
        /// ignored. Unity also destroys components, defers destruction to the end of the frame and
        /// sends OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            (obj as GameObject)?.DestroyNow();
        }

        /// <summary>
        /// Copies only the original GameObject's own components, field by field, and no children.
        /// Unity also clones the child hierarchy and accepts a component as the original.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.transform.SetPositionAndRotation(position, rotation);
            bool wasBuilding = Engine.building;
            Engine.building = true;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(component);
                        if (value is IList && value.GetType().IsGenericType)
                        {
                            value = Activator.CreateInstance(value.GetType(), value);
                        }
                        field.SetValue(clone, value);
                    }
                }
                copy.Attach(clone);
            }
            Engine.building = wasBuilding;
            Engine.WakePending();
            return copy as T;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.components.OfType<T>().Where(c => !c.destroyed && (c as Component).gameObject.activeInHierarchy).ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Engine.objects.Add(this);
            Attach(transform);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive != activeInHierarchy)
            {
                Engine.ActivationChanged(this, value);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(required.type.IsInstanceOfType))
                {
                    AddComponent(required.type);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Engine.WakePending();
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            Engine.components.Add(component);
            Engine.pendingWake.Add(component);
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (var current = transform; !(current is null); current = current.parent)
            {
                var found = current.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// An undefined tag just gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) =>
            Engine.objects.FirstOrDefault(o => !o.destroyed && o.activeInHierarchy && o.tag == tag);

        internal void DestroyNow(bool notify = true)
        {
            if (destroyed)
            {
                return;
            }
            if (notify && activeInHierarchy)
            {
                Engine.ActivationChanged(this, false);
            }
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow(false);
            }
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            transform.parent?.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (awoken && gameObject.activeInHierarchy)
                    {
                        Engine.Send(this, value ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing in this stub, unlike Unity, which returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var running = new Engine.Routine { owner = this, body = routine };
            Engine.routines.Add(running);
            Engine.Advance(running);
        }

        public void StopAllCoroutines()
        {
            foreach (var running in Engine.routines.Where(r => r.owner == this))
            {
                running.stopped = true;
            }
            Engine.routines.RemoveAll(r => r.stopped);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                var worldPosition = position;
                var worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
                SetPositionAndRotation(worldPosition, worldRotation);
            }
        }

        public Vector3 position
        {
            // Ignores scale, which this Transform lacks; Unity also applies the parents' scale.
            get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }

    /// <summary>
    /// The host's frame loop: one Step is one frame of DeltaTime seconds with one fixed step.
    /// </summary>
    public static class Engine
    {
        public const float DeltaTime = 0.02f;
        internal static double time;
        internal static bool building;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Component> pendingWake = new List<Component>();
        internal static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double due;
            public bool endOfFrame;
            public bool stopped;
        }

        /// <summary>
        /// Drops every object without messages and starts the clock again, as a fresh start.
        /// </summary>
        public static void Reset()
        {
            objects.ForEach(o => o.destroyed = true);
            components.ForEach(c => c.destroyed = true);
            objects.Clear();
            components.Clear();
            pendingWake.Clear();
            routines.Clear();
            SceneManager.pending.Clear();
            Physics.contacts.Clear();
            Input.Reset();
            time = 0;
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / DeltaTime); i < n; i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            SceneManager.LoadPending();
            Each("Start", b => !b.started, b => b.started = true);
            Each("FixedUpdate");
            Physics.Simulate();
            Each("Update");
            foreach (var agent in Live<NavMeshAgent>())
            {
                agent.Walk();
            }
            RunRoutines(false);
            Each("LateUpdate");
            RunRoutines(true);
            Input.ClearPresses();
            time += DeltaTime;
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        internal static T[] Live<T>() where T : Behaviour =>
            components.OfType<T>().Where(b => b.awoken && b.isActiveAndEnabled).ToArray();

        private static void Each(string message, Func<MonoBehaviour, bool> filter = null, Action<MonoBehaviour> before = null)
        {
            foreach (var behaviour in Live<MonoBehaviour>().Where(b => filter == null || filter(b)))
            {
                if (behaviour.isActiveAndEnabled)
                {
                    before?.Invoke(behaviour);
                    Send(behaviour, message);
                }
            }
        }

        private static void RunRoutines(bool endOfFrame)
        {
            foreach (var running in routines.Where(r => r.endOfFrame == endOfFrame && r.due <= time + 1e-6).ToArray())
            {
                if (!running.stopped)
                {
                    Advance(running);
                }
            }
        }

        internal static void Advance(Routine running)
        {
            if (!running.body.MoveNext())
            {
                routines.Remove(running);
                return;
            }
            var wait = running.body.Current as WaitForSeconds;
            running.endOfFrame = running.body.Current is WaitForEndOfFrame;
            // Only WaitForSeconds and WaitForEndOfFrame are told apart here: any other yielded
            // value waits one frame, and a yielded coroutine is not waited on, unlike in Unity.
            running.due = running.endOfFrame ? time : time + Math.Max(wait?.seconds ?? 0, DeltaTime / 2);
        }

        internal static void WakePending()
        {
            if (building)
            {
                return;
            }
            var woken = pendingWake.ToArray();
            pendingWake.Clear();
            foreach (var component in woken.Where(c => !c.destroyed && c.gameObject.activeInHierarchy))
            {
                Wake(component);
            }
        }

        private static void Wake(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                Send(component, "Awake");
            }
            if (component is Behaviour behaviour && behaviour.isActiveAndEnabled)
            {
                Send(component, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject target, bool active)
        {
            foreach (var component in target.components.ToArray())
            {
                if (active && !building)
                {
                    Wake(component);
                }
                else if (!active && component.awoken)
                {
                    if (component is Behaviour behaviour && behaviour.enabled)
                    {
                        Send(component, "OnDisable");
                    }
                    (component as MonoBehaviour)?.StopAllCoroutines();
                }
            }
            foreach (var child in target.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActivationChanged(child.gameObject, active);
                }
            }
        }

        internal static void SendAll(GameObject target, string message, object argument)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, message, argument);
                }
            }
        }

        internal static void Send(Component component, string message, object argument = null)
        {
            var key = (component.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scenes in build order, as the host registers them.
        /// </summary>
        public static readonly Dictionary<int, Action> BuildSettings = new Dictionary<int, Action>();
        internal static readonly List<(int, LoadSceneMode)> pending = new List<(int, LoadSceneMode)>();

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            pending.Add((sceneBuildIndex, mode));
        }

        internal static void LoadPending()
        {
            while (pending.Count > 0)
            {
                var (index, mode) = pending[0];
                pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var root in Engine.objects.Where(o => o.transform.parent is null).ToArray())
                    {
                        root.DestroyNow();
                    }
                }
                Engine.building = true;
                BuildSettings[index]();
                Engine.building = false;
                Engine.WakePending();
            }
        }
    }
}
