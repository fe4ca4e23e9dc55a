// Stand-in for Unity's immediate-mode GUI and Gizmos: nothing is drawn and no button is ever pressed;
// styles keep what they are given.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text, GUIStyle style) => false;
    }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style) { }
        public static string TextField(string text, GUIStyle style) => text;
        public static bool Button(string text, GUIStyle style) => false;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
