// Stand-in for the app's activity-lifecycle plug-in: nothing to hand back to the game.
namespace com.unity3d.player.PL
{
    public static class MyUnityLife
    {
        public static void Init() { }
    }
}
