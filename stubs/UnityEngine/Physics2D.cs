// Stand-in for the Unity engine's 2D physics: the types the code names; nothing is simulated.
namespace UnityEngine
{
    public class Collider2D : Behaviour { }

    public struct RaycastHit2D { }

    public static class Physics2D
    {
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { }
    }
}
