// Stand-in for the host: the UnityEngine pieces that the plugins touch. Plain objects: a game
// object holds its components and its transform, a transform its children; the stand-in game
// (stubs/GTFO) runs the live behaviours' Awake/Start/Update by name, as Unity does.
using System.Collections;
using System.Reflection;
using Il2CppInterop.Runtime.InteropTypes.Arrays;

namespace UnityEngine
{
    /// <summary>
    /// Game objects, components and behaviours are plain managed objects kept in static lists
    /// (GameObject.All, MonoBehaviour.Live); destroying, copying and finding act on these lists at
    /// once, and several of Unity's rules on activity and lifetime are simpler here.
    /// </summary>
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61,
    }

    public class Object : Il2CppSystem.Object
    {
        public Object() { }

        public Object(System.IntPtr pointer) : base(pointer) { }

        public virtual string name { get; set; }

        public HideFlags hideFlags { get; set; }

        /// <summary>Unity's existence test: false for null.</summary>
        public static implicit operator bool(Object exists) => exists is not null;

        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>
        /// Acts at once and leaves the C# reference non-null, so the bool test stays true
        /// afterwards; Unity destroys at the end of the frame and its == and bool then treat the
        /// object as gone.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                for (var i = go.transform.childCount - 1; i >= 0; i--)
                    Destroy(go.transform.GetChild(i).gameObject);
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

        /// <summary>
        /// Empty here; Unity marks the object to outlive scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>Copies the game object (or the component's game object) with its children and components; returns the copy of the original.</summary>
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// Wakes every copied behaviour with Awake even on inactive copies and never calls
        /// OnEnable, where Unity wakes only behaviours on active objects; an original that is
        /// neither game object nor component is copied member by member.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return (T)original.ShallowCopy();
            var map = new Dictionary<Object, Object>();
            var copy = GameObject.Copy(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            foreach (var pair in map)
                pair.Value.Remap(map);
            foreach (var pair in map)
                if (pair.Value is MonoBehaviour behaviour)
                {
                    MonoBehaviour.Live.Add(behaviour);
                    behaviour.Call("Awake");
                }
            return (T)map[original];
        }

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        /// <summary>Gives a copy its own lists (with the same items), as Unity's copy of serialized fields does.</summary>
        internal void CopyLists()
        {
            for (var type = GetType(); type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.GetValue(this) is IList list && list.GetType().IsGenericType && list.GetType().GetGenericTypeDefinition() == typeof(List<>))
                        field.SetValue(this, System.Activator.CreateInstance(list.GetType(), list));
        }

        /// <summary>Points the copy's fields that name an object of the copied tree at its copy, as Unity does.</summary>
        internal void Remap(Dictionary<Object, Object> map)
        {
            for (var type = GetType(); type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Object).IsAssignableFrom(field.FieldType) && field.GetValue(this) is Object value && map.TryGetValue(value, out var copy))
                        field.SetValue(this, copy);
        }

        /// <summary>
        /// Searches components only, so FindObjectsOfType&lt;GameObject&gt;() finds nothing here,
        /// where Unity returns the active game objects.
        /// </summary>
        public static Il2CppArrayBase<T> FindObjectsOfType<T>() where T : Object =>
            new(GameObject.All.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray());

        public static T FindAnyObjectByType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>Every game object and component of the type, active or not.</summary>
        public static Il2CppReferenceArray<Object> FindObjectsOfTypeAll(Il2CppSystem.Type type) =>
            new(GameObject.All.SelectMany(go => go.components.Prepend<Object>(go)).Where(o => type.type.IsInstanceOfType(o)).ToArray());
    }

    public class GameObject : Object
    {
        /// <summary>Every game object of the scene, for the stand-in game's look-ups.</summary>
        public static readonly List<GameObject> All = new();

        internal readonly List<Component> components = new();

        /// <summary>
        /// Named GameObject here; Unity names it New Game Object.
        /// </summary>
        public GameObject() : this("GameObject") { }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            All.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public int layer { get; set; }

        public bool activeSelf { get; private set; }

        public bool active { get => activeSelf; set => activeSelf = value; }

        public bool activeInHierarchy => !isPrefabAsset && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>A prefab of a loaded asset bundle, not an object of the scene: it and its children are never active in the hierarchy (Find and FindObjectsOfType skip them, FindObjectsOfTypeAll sees them); its copies are scene objects.</summary>
        public bool isPrefabAsset;

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>The first active game object with the name, or with the slash-separated path from a root.</summary>
        public static GameObject Find(string name)
        {
            var parts = name.Split('/', 2);
            foreach (var go in All)
            {
                if (go.name != parts[0] || !go.activeInHierarchy)
                    continue;
                if (parts.Length == 1)
                    return go;
                var child = go.transform.FindChild(parts[1]);
                if (child != null && child.gameObject.activeInHierarchy)
                    return child.gameObject;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Awake runs at once even on an inactive game object and OnEnable is never called; Unity
        /// waits for the object to be active and then calls both.
        /// </summary>
        public Component AddComponent(System.Type type)
        {
            foreach (var required in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(required.m_Type) == null)
                    AddComponent(required.m_Type);
            if (type == typeof(RectTransform))
                return UseRectTransform();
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

        /// <summary>Unity swaps the Transform for a RectTransform, keeping its place and children.</summary>
        RectTransform UseRectTransform()
        {
            var old = transform;
            var rect = new RectTransform { gameObject = this };
            rect.TakePlaceOf(old);
            components[components.IndexOf(old)] = rect;
            transform = rect;
            return rect;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(System.Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public Il2CppArrayBase<T> GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        /// <summary>This object's components and its descendants', depth first; inactive ones only when asked.</summary>
        public Il2CppArrayBase<T> GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            void Walk(GameObject go)
            {
                if (!includeInactive && !go.activeSelf)
                    return;
                found.AddRange(go.components.OfType<T>());
                for (var i = 0; i < go.transform.childCount; i++)
                    Walk(go.transform.GetChild(i).gameObject);
            }
            Walk(this);
            return new(found.ToArray());
        }

        public T GetComponentInParent<T>()
        {
            // Inactive game objects are searched too, where Unity's GetComponentInParent<T>()
            // skips them.
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found)
                    return found;
            return default;
        }

        /// <summary>Copies the object, its components and its children into the map, without waking behaviours.</summary>
        internal static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf, hideFlags = source.hideFlags };
            map[source] = copy;
            if (source.transform is RectTransform)
                copy.UseRectTransform();
            copy.transform.CopyPose(source.transform);
            map[source.transform] = copy.transform;
            foreach (var component in source.components)
            {
                if (component is Transform)
                    continue;
                var clone = (Component)component.ShallowCopy();
                clone.CopyLists();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                    behaviour.ResetRun();
                copy.components.Add(clone);
                map[component] = clone;
            }
            for (var i = 0; i < source.transform.childCount; i++)
                Copy(source.transform.GetChild(i).gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object
    {
        public Component() { }

        public Component(System.IntPtr pointer) : base(pointer) { }

        public GameObject gameObject { get; internal set; }

        /// <summary>A component's name is its game object's.</summary>
        public override string name { get => gameObject?.name; set => gameObject.name = value; }

        public virtual Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Il2CppArrayBase<T> GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Transform : Component
    {
        private List<Transform> children = new();

        private Vector3 m_localPosition;
        private Quaternion m_localRotation = Quaternion.identity;
        private Vector3 m_localScale = Vector3.one;

        public override Transform transform => this;

        public Transform parent { get => m_parent; set => SetParent(value); }

        private Transform m_parent;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        /// <summary>Reparents; with worldPositionStays the world position and rotation are kept.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            // Only position and rotation are kept: the local scale is left as it was, where Unity
            // also adjusts it to keep the world scale.
            var worldPosition = position;
            var worldRotation = rotation;
            m_parent?.children.Remove(this);
            m_parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                rotation = worldRotation;
                position = worldPosition;
            }
        }

        /// <summary>Finds a descendant by a slash-separated path of child names, or null; the empty path is the transform itself, as in Unity.</summary>
        public Transform FindChild(string path)
        {
            if (path == "")
                return this;
            var current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(child => child.gameObject.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }

        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }

        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }

        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }

        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var scale = lossyScale;
            var local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(
                scale.x == 0 ? 0 : local.x / scale.x,
                scale.y == 0 ? 0 : local.y / scale.y,
                scale.z == 0 ? 0 : local.z / scale.z);
        }

        internal void CopyPose(Transform source)
        {
            m_localPosition = source.m_localPosition;
            m_localRotation = source.m_localRotation;
            m_localScale = source.m_localScale;
        }

        internal void TakePlaceOf(Transform old)
        {
            CopyPose(old);
            children = old.children;
            foreach (var child in children)
                child.m_parent = this;
            m_parent = old.m_parent;
            if (m_parent != null)
                m_parent.children[m_parent.children.IndexOf(old)] = this;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public System.Type m_Type;

        public RequireComponent(System.Type requiredComponent) => m_Type = requiredComponent;
    }

    public class Behaviour : Component
    {
        public Behaviour() { }

        public Behaviour(System.IntPtr pointer) : base(pointer) { }

        public bool enabled { get; set; } = true;
    }

    /// <summary>A running coroutine, as StartCoroutine returns it.</summary>
    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new();
        internal float wait;
        internal bool done;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>The behaviours that are alive, in the order they were added.</summary>
        public static readonly List<MonoBehaviour> Live = new();

        internal bool started;

        private List<Coroutine> coroutines = new();

        private List<(string method, float time)> invokes = new();

        public MonoBehaviour() { }

        public MonoBehaviour(System.IntPtr pointer) : base(pointer) { }

        /// <summary>Calls a message method (Awake, Start, Update, OnDestroy) by name, as Unity does.</summary>
        public void Call(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes)?.Invoke(this, null);

        /// <summary>Calls Start once, as Unity does before the first Update (the stand-in game may call it earlier).</summary>
        public void RunStart()
        {
            if (started)
                return;
            started = true;
            Call("Start");
        }

        /// <summary>One frame of this behaviour: Start before its first Update, then its due Invokes and one step of each coroutine.</summary>
        public void Tick()
        {
            // A disabled behaviour or inactive object skips the frame entirely, so its coroutines
            // and Invokes pause and later resume; in Unity coroutines keep running on a disabled
            // behaviour and are stopped for good when the game object is deactivated.
            if (!enabled || !gameObject.activeInHierarchy)
                return;
            RunStart();
            Call("Update");
            for (var i = 0; i < invokes.Count; i++)
            {
                var (method, time) = invokes[i];
                time -= Time.deltaTime;
                invokes[i] = (method, time);
                if (time <= 0)
                {
                    invokes.RemoveAt(i--);
                    Call(method);
                }
            }
            foreach (var coroutine in coroutines.ToArray())
            {
                Step(coroutine);
                if (coroutine.done)
                    coroutines.Remove(coroutine);
            }
        }

        internal void ResetRun()
        {
            started = false;
            coroutines = new();
            invokes = new();
        }

        /// <summary>Runs the routine up to its first yield now; the frames advance it after that.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine();
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            if (coroutine.done)
                coroutines.Remove(coroutine);
            return coroutine;
        }

        /// <summary>Calls the method by name after the time in seconds.</summary>
        public void Invoke(string methodName, float time) => invokes.Add((methodName, time));

        static void Step(Coroutine coroutine)
        {
            if (coroutine.wait > 0)
            {
                coroutine.wait -= Time.deltaTime;
                if (coroutine.wait > 0)
                    return;
            }
            while (coroutine.stack.Count > 0)
            {
                var top = coroutine.stack.Peek();
                if (!top.MoveNext())
                {
                    coroutine.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds wait:
                        coroutine.wait = wait.seconds;
                        return;
                    case IEnumerator nested:
                        coroutine.stack.Push(nested);
                        continue;
                    // Any other yielded value, null, a Coroutine or another Unity instruction,
                    // waits exactly one frame; Unity instead waits for a yielded Coroutine to
                    // finish.
                    default:
                        return;
                }
            }
            coroutine.done = true;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>Creates the ScriptableObject type with that full name, from any loaded assembly.</summary>
        public static ScriptableObject CreateInstance(string className)
        {
            var type = System.AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetType(className))
                .FirstOrDefault(t => t != null && typeof(ScriptableObject).IsAssignableFrom(t));
            return type == null ? null : (ScriptableObject)System.Activator.CreateInstance(type);
        }
    }
}
