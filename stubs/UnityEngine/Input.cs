// Stand-in for Unity's Input: the state is set by the person's typed commands or by tests through
// SetMouse, SetKey and SetTouches; a press or a release (and a touch's Began or Ended phase) is seen
// during the one frame that follows the call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Space = 32, Slash = 47, Escape = 27, A = 97, D = 100, S = 115, W = 119,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        class Press { public bool held; public int downFrame = -1, upFrame = -1; }

        static readonly Dictionary<int, Press> mouse = new Dictionary<int, Press>();
        static readonly Dictionary<KeyCode, Press> keys = new Dictionary<KeyCode, Press>();
        static Touch[] touchList = new Touch[0];
        static int touchFrame;

        static int Next => Time.frameCount + 1;

        static Press Get<T>(Dictionary<T, Press> d, T k) => d.TryGetValue(k, out var p) ? p : d[k] = new Press();

        static void Set<T>(Dictionary<T, Press> d, T k, bool down)
        {
            var p = Get(d, k);
            if (down && !p.held) p.downFrame = Next;
            if (!down && p.held) p.upFrame = Next;
            p.held = down;
        }

        /// <summary>Moves the mouse (or the finger that stands for it) and presses or releases a button.</summary>
        public static void SetMouse(Vector2 position, bool down, int button = 0)
        {
            mousePosition = position;
            Set(mouse, button, down);
        }

        public static void SetKey(KeyCode key, bool down) => Set(keys, key, down);

        /// <summary>The fingers on the screen; after the next frame Began and Moved become Stationary and Ended or Canceled fingers are lifted.</summary>
        public static void SetTouches(params Touch[] fingers)
        {
            touchList = fingers ?? new Touch[0];
            touchFrame = Next;
        }

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => Get(mouse, button).held;
        public static bool GetMouseButtonDown(int button) => Get(mouse, button).downFrame == Time.frameCount;
        public static bool GetMouseButtonUp(int button) => Get(mouse, button).upFrame == Time.frameCount;
        public static bool GetKey(KeyCode key) => Get(keys, key).held;
        public static bool GetKeyDown(KeyCode key) => Get(keys, key).downFrame == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => Get(keys, key).upFrame == Time.frameCount;

        /// <summary>-1, 0 or 1 from the arrow and WASD keys.</summary>
        public static float GetAxis(string axisName)
        {
            float Dir(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2) =>
                (GetKey(plus) || GetKey(plus2) ? 1 : 0) - (GetKey(minus) || GetKey(minus2) ? 1 : 0);
            if (axisName == "Horizontal") return Dir(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return Dir(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
            return 0;
        }

        public static Touch[] touches
        {
            get
            {
                if (Time.frameCount <= touchFrame) return (Touch[])touchList.Clone();
                return touchList.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                    .Select(t => new Touch { position = t.position, phase = TouchPhase.Stationary }).ToArray();
            }
        }

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];
    }
}
