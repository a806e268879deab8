// Stand-in for the host: the UnityEngine pieces that the plugins touch. Plain objects: a game
// object holds its components and its transform, a transform its children; the stand-in game
// (stubs/GTFO) runs the live behaviours' Awake/Start/Update by name, as Unity does.
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var component in go.components.ToArray())
                    Destroy(component);
                go.transform.SetParent(null);
                GameObject.All.Remove(go);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour behaviour && MonoBehaviour.Live.Remove(behaviour))
                    behaviour.Call("OnDestroy");
            }
        }
    }

    public class GameObject : Object
    {
        /// <summary>Every game object of the scene, for the stand-in game's look-ups.</summary>
        public static readonly List<GameObject> All = new();

        internal readonly List<Component> components = new();

        public GameObject() : this("GameObject") { }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            All.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(System.Type type)
        {
            var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes);
            var component = (Component)(constructor != null
                ? constructor.Invoke(null)
                : System.Activator.CreateInstance(type, System.IntPtr.Zero));
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                MonoBehaviour.Live.Add(behaviour);
                behaviour.Call("Awake");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public virtual Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new();

        public override Transform transform => this;

        public Transform parent { get; private set; }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>Finds a descendant by a slash-separated path of child names, or null.</summary>
        public Transform FindChild(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(child => child.gameObject.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>The behaviours that are alive, in the order they were added.</summary>
        public static readonly List<MonoBehaviour> Live = new();

        internal bool started;

        public MonoBehaviour() { }

        public MonoBehaviour(System.IntPtr pointer) { }

        /// <summary>Calls a message method (Awake, Start, Update, OnDestroy) by name, as Unity does.</summary>
        public void Call(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes)?.Invoke(this, null);

        /// <summary>One frame of this behaviour: Start before its first Update.</summary>
        public void Tick()
        {
            if (!enabled || !gameObject.activeInHierarchy)
                return;
            if (!started)
            {
                started = true;
                Call("Start");
            }
            Call("Update");
        }
    }
}
