// Stand-in for the Unity engine's rendering types: they keep what they are given and draw nothing.
namespace UnityEngine
{
    public sealed class Mesh : Object { }
    public class Renderer : Component { }
    public class MeshRenderer : Renderer { }
    public sealed class MeshFilter : Component { public Mesh sharedMesh { get; set; } public Mesh mesh { get => sharedMesh; set => sharedMesh = value; } }
    public sealed class Canvas : Behaviour { }
}
