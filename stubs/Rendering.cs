// Stand-in for the game engine: renderers, materials, textures, lights and cameras, with no drawing. Not the engine itself.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        // Stable across runs: the same hash as the animator's parameter names.
        public static int PropertyToID(string name) => Animator.StringToHash(name);
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    // Properties in one table keyed by the property id; "_Color" is the colour, "_MainTex" the main texture.
    public class Material : Object
    {
        internal Renderer owner;
        readonly Dictionary<int, object> properties = new Dictionary<int, object>();

        public Material(Shader shader) { }
        public Material(Material source)
        {
            name = source.name + " (Instance)";
            properties = new Dictionary<int, object>(source.properties);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int id) => properties.TryGetValue(id, out var v) ? (Color)v : Color.white;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => properties[id] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => properties.TryGetValue(id, out var v) ? (float)v : 0;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => properties[id] = value;
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int id) => properties.TryGetValue(id, out var v) ? (Texture)v : null;
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int id, Texture value) => properties[id] = value;

        // Every colour and float property of either material, from start to end; a missing one
        // counts as its default (white, 0).
        public void Lerp(Material start, Material end, float t)
        {
            foreach (int id in start.properties.Keys.Union(end.properties.Keys).ToList())
            {
                object kind = start.properties.TryGetValue(id, out var v) ? v : end.properties[id];
                if (kind is Color) properties[id] = Color.Lerp(start.GetColor(id), end.GetColor(id), t);
                else if (kind is float) properties[id] = Mathf.Lerp(start.GetFloat(id), end.GetFloat(id), t);
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        // The first read makes this renderer its own copy; assigning a material shares it until the next read.
        public Material material
        {
            get
            {
                if (sharedMaterial.owner != this) sharedMaterial = new Material(sharedMaterial) { owner = this };
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        [System.NonSerialized] readonly Dictionary<int, float> weights = new Dictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value) => weights[index] = value;
        public float GetBlendShapeWeight(int index) => weights.TryGetValue(index, out float v) ? v : 0;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Light : Behaviour
    {
        public float intensity = 1, spotAngle = 30;
    }

    public class Canvas : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f;

        // The enabled camera on an active object tagged "MainCamera".
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }
}
