// Stand-in for the Unity engine's physics types: colliders keep what they are given.
namespace UnityEngine
{
    public class Collider : Component { public bool enabled { get; set; } = true; }
    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }
}
