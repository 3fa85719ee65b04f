// Stand-in for Unity (UnityEngine): not the engine, only the members the game's scripts call,
// doing the work they rely on, and the few calls a host needs to drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        static int count;
        internal readonly int id = ++count;
        internal bool destroyed;
        public string name;

        // Like Unity: a destroyed object tests false, as null does.
        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        // Removes the object with its children at the end of the frame.
        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

        // Clones the object with its components' values and its children into the running scene.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Unlike Unity, which sets the clone's rotation from this argument, this stub ignores
            // the rotation and only places the clone at position.
            var clone = Copy(original, null);
            clone.transform.position = position;
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.SetActive(original.activeSelf);
            foreach (var component in original.components.Where(c => c is not Transform))
                copy.components.Add(component.CloneFor(copy));
            foreach (var child in original.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.Scene().SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public readonly Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        // A new object is a root of the running scene until it is given a parent.
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(transform);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, which calls Awake and OnEnable during AddComponent, this stub calls
            // neither; the component's Start first runs on the next Engine.Step.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Searches the active objects of the running scene only.
        public static GameObject Find(string name) => Engine.Scene().FirstOrDefault(o => o.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Scene().FirstOrDefault(o => o.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Scene().Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool enabled = true;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component CloneFor(GameObject owner)
        {
            var clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Vector3 localScale = new(1, 1, 1);

        // Children follow their parent's position.
        public Vector3 position
        {
            // Unlike Unity, which applies the parent's rotation and scale, this stub gives a
            // child's world position as its parent's position plus localPosition.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                (parentTransform?.children ?? Engine.roots).Remove(this);
                parentTransform = value;
                (value?.children ?? Engine.roots).Add(this);
                position = world;
            }
        }

        public Transform GetChild(int index) => children[index];
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message) => Console.WriteLine(message);

        // Runs the named coroutine at once up to its first yield.
        public void StartCoroutine(string methodName) => Engine.Resume(new Coroutine(this, (IEnumerator)Call(methodName)));

        internal object Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal int frame;
        internal double due;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) => (this.owner, this.routine) = (owner, routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.clock;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static event Action quitting;
        /// <summary>
        /// This stub only raises quitting and nothing exits, whereas a Unity player closes.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class Random
    {
        static System.Random random = new();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    // The host's part of the engine: the running scene and its frames.
    public static class Engine
    {
        internal static readonly List<Transform> roots = new();
        internal static readonly HashSet<GameObject> doomed = new();
        static readonly List<Coroutine> coroutines = new();
        static HashSet<(Collider2D, Collider2D)> touching = new();
        internal static int frame;
        internal static double clock;

        internal static IEnumerable<GameObject> Scene() => Walk(roots.ToList());

        static IEnumerable<GameObject> Walk(IEnumerable<Transform> transforms) =>
            transforms.Where(t => t.gameObject.activeSelf && !t.gameObject.destroyed)
                .SelectMany(t => Walk(t.children.ToList()).Prepend(t.gameObject));

        // One frame: physics and triggers, Start and Update, coroutines, then destroys and a scene load.
        public static void Step()
        {
            frame++;
            // Unlike Unity, where deltaTime is the real time the frame took, this stub advances
            // every frame by a fixed 1 / targetFrameRate, or 1/30 when no rate is set.
            var dt = Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            clock += dt;
            var objects = Scene().ToList();
            foreach (var body in objects.SelectMany(o => o.components.OfType<Rigidbody2D>()))
            {
                body.velocity = new Vector2(body.velocity.x, body.velocity.y - 9.81f * body.gravityScale * dt);
                var p = body.transform.position;
                body.transform.position = new Vector3(p.x + body.velocity.x * dt, p.y + body.velocity.y * dt, p.z);
            }
            Triggers(objects.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList());
            // Like Unity: the Starts still due run before any Update; one enabled during Update starts next frame.
            var behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started && b.enabled && b.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.started && b.enabled && b.gameObject.activeInHierarchy)) behaviour.Call("Update");
            foreach (var c in coroutines.ToList())
            {
                // Unlike Unity, which also stops coroutines when their object is deactivated, this
                // stub ends one only when its owner is destroyed.
                if (c.owner.gameObject.destroyed) coroutines.Remove(c);
                else if (c.frame < frame && clock >= c.due - 1e-4)
                {
                    coroutines.Remove(c);
                    Resume(c);
                }
            }
            foreach (var obj in doomed) Remove(obj);
            doomed.Clear();
            SceneManagement.SceneManager.LoadPending();
        }

        internal static void Resume(Coroutine c)
        {
            if (!c.routine.MoveNext()) return;
            c.frame = frame;
            c.due = clock + (c.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            coroutines.Add(c);
        }

        // Calls OnTriggerExit2D and OnTriggerEnter2D on both objects when their colliders stop or start overlapping.
        static void Triggers(List<Collider2D> colliders)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in colliders)
                foreach (var b in colliders)
                    if (a.id < b.id && a.gameObject != b.gameObject && a.Overlaps(b)) now.Add((a, b));
            foreach (var pair in touching.Except(now).Where(p => colliders.Contains(p.Item1) && colliders.Contains(p.Item2)))
                Send("OnTriggerExit2D", pair);
            foreach (var pair in now.Except(touching)) Send("OnTriggerEnter2D", pair);
            touching = now;
        }

        static void Send(string message, (Collider2D a, Collider2D b) pair)
        {
            foreach (var behaviour in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList()) behaviour.Call(message, pair.b);
            foreach (var behaviour in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList()) behaviour.Call(message, pair.a);
        }

        static void Remove(GameObject obj)
        {
            (obj.transform.parent?.children ?? roots).Remove(obj.transform);
            MarkDestroyed(obj);
        }

        static void MarkDestroyed(GameObject obj)
        {
            obj.destroyed = true;
            foreach (var child in obj.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static void Clear()
        {
            foreach (var root in roots.ToList()) Remove(root.gameObject);
            coroutines.Clear();
            doomed.Clear();
        }
    }
}
