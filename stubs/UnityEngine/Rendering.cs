// Stand-in for the Unity engine's rendering types: materials, shaders, meshes, renderers and fonts keep
// what they are given and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>Properties the shader declares: every shader has _Color and _MainTex, a "*_Clip" shader also the clip bounds.</summary>
        internal readonly HashSet<string> properties = new HashSet<string> { "_Color", "_MainTex" };

        Shader(string name)
        {
            this.name = name;
            if (name.EndsWith("_Clip")) properties.UnionWith(new[] { "_MinX", "_MinY", "_MaxX", "_MaxY" });
        }

        /// <summary>
        /// Any non-null name gives a new shader here, unlike Unity, which returns null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) => name == null ? null : new Shader(name);

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public Material(Shader shader) { this.shader = shader; }

        // A blank material, as a view file gives a renderer ("[sharedMaterials=1]").
        Material() { }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.values) values[p.Key] = p.Value;
        }

        public Shader shader { get; set; }
        public Color color { get => values.TryGetValue(Shader.PropertyToID("_Color"), out var v) ? (Color)v : Color.white; set => SetColor("_Color", value); }
        public Texture mainTexture { get => Get<Texture>(Shader.PropertyToID("_MainTex")); set => values[Shader.PropertyToID("_MainTex")] = value; }

        public bool HasProperty(string name) => values.ContainsKey(Shader.PropertyToID(name)) || shader != null && shader.properties.Contains(name);

        T Get<T>(int id) => values.TryGetValue(id, out var v) && v is T t ? t : default;

        public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;
        public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
        public void SetVector(string name, Vector4 value) => values[Shader.PropertyToID(name)] = value;
        public void SetTextureOffset(int nameID, Vector2 value) => values[-nameID] = value;
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }

        public void SetVertices(Vector3[] inVertices) => vertices = inVertices;

        /// <summary>The box around the vertices.</summary>
        public Bounds bounds
        {
            get
            {
                if (verts.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min = verts[0], max = verts[0];
                foreach (var v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
                return new Bounds((min + max) / 2, max - min);
            }
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Hands back the shared mesh itself, unlike Unity, whose mesh getter gives this filter its
        /// own copy on first access.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        /// <summary>
        /// The materials and material getters return the shared materials here, unlike Unity, which
        /// gives the renderer its own copies on first access.
        /// </summary>
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public int positionCount { get => points.Length; set => Array.Resize(ref points, Math.Max(value, 0)); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1;
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance { get; set; }
    }

    /// <summary>A font; a glyph's advance is the font size for wide (CJK) characters and half of it for the others.</summary>
    public sealed class Font : Object
    {
        readonly HashSet<(char, int, FontStyle)> requested = new HashSet<(char, int, FontStyle)>();

        public Font() { }

        public Font(string name) { this.name = name; }

        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            foreach (var c in characters ?? "") requested.Add((c, size, style));
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) => GetCharacterInfo(ch, out info, size, FontStyle.Normal);

        /// <summary>False for a glyph not requested at this size and style first, as in Unity.</summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            info = default;
            if (!requested.Contains((ch, size, style))) return false;
            info = new CharacterInfo { index = ch, size = size, style = style, advance = ch >= 0x2E80 ? size : size / 2 };
            return true;
        }
    }
}
