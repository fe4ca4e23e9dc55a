// Stand-in for the Unity engine's rendering types: they keep what they are given and draw nothing.
namespace UnityEngine
{
    public class Texture : Object { public virtual int width { get; set; } public virtual int height { get; set; } }
    public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
    public sealed class Sprite : Object { }
    public sealed class Font : Object { }
    public class Material : Object { }
    public sealed class Shader : Object { }
    public sealed class Camera : Behaviour { }
    public sealed class Mesh : Object { }
    public class Renderer : Component { }
    public class MeshRenderer : Renderer { }
    public sealed class MeshFilter : Component { public Mesh sharedMesh { get; set; } public Mesh mesh { get => sharedMesh; set => sharedMesh = value; } }
}
