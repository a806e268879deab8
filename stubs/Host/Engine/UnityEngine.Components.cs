// Stand-in for the host: the UnityEngine components and assets that the plugins touch beyond the
// core (renderers and their materials and shaders, lights, colliders, physics look-ups, Resources).
using Il2CppInterop.Runtime.InteropTypes.Arrays;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> loaded = new();

        /// <summary>The shader of that name; the same name always gives the same shader.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (!loaded.TryGetValue(name, out var shader))
                loaded[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }

        /// <summary>The material's properties by name (colours, floats) as the shader gives them.</summary>
        public Dictionary<string, object> Properties = new();

        /// <summary>The shader keywords switched on.</summary>
        public HashSet<string> Keywords = new();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            Properties = new(source.Properties);
            Keywords = new(source.Keywords);
        }

        public bool HasProperty(string name) => Properties.ContainsKey(name);

        public void SetColor(string name, Color value) => Properties[name] = value;

        public void SetFloat(string name, float value) => Properties[name] = value;

        public void SetKeywordEnabled(string keyword, bool value)
        {
            if (value)
                Keywords.Add(keyword);
            else
                Keywords.Remove(keyword);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials = [];

        // An object field (not a Renderer one), so that a copy's is not pointed at the copy: a copy makes its own instances on first read.
        private object instancedFor;

        /// <summary>This renderer's own copies of its materials, made on first read, as Unity does.</summary>
        public Il2CppReferenceArray<Material> materials
        {
            get
            {
                if (instancedFor != this)
                {
                    sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
                    instancedFor = this;
                }
                return new(sharedMaterials);
            }
            set
            {
                sharedMaterials = value.ToArray();
                instancedFor = this;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Vector2 size { get; set; }

        public Color color { get; set; } = new(1, 1, 1, 1);
    }

    public class Light : Behaviour { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class CharacterController : Collider
    {
        /// <summary>Moves the object by the motion (no collisions here).</summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public class Rigidbody : Component { }

    public static class Physics
    {
        /// <summary>The enabled colliders of active objects in the layer mask whose position is within the radius.</summary>
        public static Il2CppReferenceArray<Collider> OverlapSphere(Vector3 position, float radius, int layerMask) =>
            new(GameObject.All
                .Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.components.OfType<Collider>())
                .Where(c => c.enabled && Vector3.Distance(c.transform.position, position) <= radius)
                .ToArray());
    }

    public static class Resources
    {
        public static Il2CppReferenceArray<Object> FindObjectsOfTypeAll(Il2CppSystem.Type type) => Object.FindObjectsOfTypeAll(type);
    }

    public class GUIStyle { }
}
