// Stand-in for Unity's uGUI: canvases, graphics (Text, Image, RawImage) that keep what they are given,
// the graphic raycaster, and the mesh effect hooks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }

        /// <summary>The topmost canvas above this one (itself when there is none).</summary>
        public Canvas rootCanvas
        {
            get
            {
                var root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public static class RectTransformUtility
    {
        // The screen maps onto the root canvas's rectangle, as an overlay canvas covers the screen;
        // the camera is not used.
        static Vector3 ScreenToWorld(RectTransform rect, Vector2 screen)
        {
            var canvas = rect.GetComponentInParent<Canvas>();
            var root = (canvas != null ? canvas.rootCanvas.transform : rect.root) as RectTransform;
            if (root == null) return screen;
            var r = root.rect;
            return root.TransformPoint(new Vector3(r.xMin + screen.x / Screen.width * r.width, r.yMin + screen.y / Screen.height * r.height, 0));
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(ScreenToWorld(rect, screenPoint));
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = ScreenToWorld(rect, screenPoint);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>The nearest canvas above the graphic.</summary>
        public Canvas canvas => GetComponentInParent<Canvas>();
    }

    public class Text : Graphic
    {
        string mText = "";

        public virtual string text { get => mText; set => mText = value ?? ""; }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }

        // A rough measure: a CJK character is a font size wide, any other half of it; rich-text tags
        // take no room; lines are 1.15 font sizes high.
        string[] Lines => Regex.Replace(mText, "<[^>]*>", "").Split('\n');
        float Width(string line) => line.Sum(c => c >= 0x2E80 ? fontSize : fontSize * 0.5f);

        public float preferredWidth => Lines.Max(Width);

        /// <summary>Height with the lines wrapped at the current width.</summary>
        public float preferredHeight
        {
            get
            {
                var w = rectTransform.rect.width;
                return Lines.Sum(l => w > 0 ? Math.Max(1, MathF.Ceiling(Width(l) / w)) : 1) * fontSize * 1.15f;
            }
        }
    }

    public class Image : Graphic
    {
        float mFillAmount = 1;

        public Sprite sprite { get; set; }
        public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Mask : UIBehaviour { }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        /// <summary>Adds the active raycast-target graphics of this canvas (not of canvases nested in
        /// it) under the position, topmost (last drawn) first.</summary>
        public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            var hits = GetComponentsInChildren<Graphic>()
                .Where(g => g.raycastTarget && g.IsActive() && g.canvas == canvas && Hit(g.rectTransform, eventData.position))
                .Reverse();
            foreach (var g in hits) resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
        }

        // The point must lie in the rectangle and in every enabled Mask above it.
        static bool Hit(RectTransform rect, Vector2 screen)
        {
            for (var t = rect; t != null; t = t.parent as RectTransform)
            {
                var mask = t.GetComponent<Mask>();
                if (t != rect && (mask == null || !mask.enabled)) continue;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(t, screen, null, out var local);
                if (!t.rect.Contains(local)) return false;
            }
            return true;
        }
    }

    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount => verts.Count;

        public void Clear()
        {
            verts.Clear();
            indices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = verts[i];

        public void SetUIVertex(UIVertex vertex, int i) => verts[i] = vertex;

        /// <summary>The vertices of each triangle in turn.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(indices.Select(i => verts[i]));
        }

        public void AddUIVertexTriangleStream(List<UIVertex> stream)
        {
            foreach (var v in stream)
            {
                indices.Add(verts.Count);
                verts.Add(v);
            }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
