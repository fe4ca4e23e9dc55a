// Stand-in for Unity's immediate-mode GUI and Gizmos: nothing is drawn; GUI.Button keeps the buttons of the frame
// and is pressed by the mouse (or finger) let go over it; the layout buttons are never pressed; styles keep what
// they are given.
using System.Collections.Generic;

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
        /// <summary>The buttons drawn by this frame's OnGUI calls (positions from the top left of the screen).</summary>
        public static readonly List<(Rect position, string text)> buttons = new List<(Rect, string)>();

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            buttons.Add((position, text));
            var p = Input.mousePosition;
            return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(p.x, Screen.height - p.y));
        }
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
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
