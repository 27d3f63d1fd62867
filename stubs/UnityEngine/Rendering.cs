// Stand-in for Unity's rendering types (Renderer, MeshRenderer, MeshFilter, SpriteRenderer, Material, Shader, Mesh,
// Sprite, Light): state only, nothing is drawn. Renderer.material / MeshFilter.mesh hand out per-object copies as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Unlike Unity's Shader.Find, which gives null for an unknown name, this creates and
            // caches a Shader for any name.
            if (!found.TryGetValue(name, out Shader s) || s == null) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : new Color(0, 0, 0, 0);
        public void SetColor(string property, Color value) { colors[property] = value; }
        /// <summary>
        /// Always true with nothing activated; Unity's SetPass readies the pass for drawing and can
        /// return false.
        /// </summary>
        public bool SetPass(int pass) => true;
    }

    public class Mesh : Object
    {
        internal Mesh Copy() => new Mesh { name = name + " Instance" };
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material owned;
        public Material material
        {
            get { if (sharedMaterial != null && !ReferenceEquals(sharedMaterial, owned)) sharedMaterial = owned = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; return sharedMaterial; }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        Mesh owned;
        public Mesh mesh
        {
            get { if (sharedMesh != null && !ReferenceEquals(sharedMesh, owned)) sharedMesh = owned = sharedMesh.Copy(); return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightShadows shadows;
    }
}
