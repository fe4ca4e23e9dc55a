/*
 * Scrolls a set of UI rects, such as ticker text, each frame at speed units per second in the
 * chosen direction. Only the Left direction wraps: a rect whose anchored x reaches the left edge
 * of range is placed after the rightmost rect and reported through onNodeOne. The other directions
 * move the rects without limit.
 */
using System.Collections.Generic;
using UnityEngine;
namespace TorroNia
{
    public class TextRoll : MonoBehaviour
    {
        public List<RectTransform> rectList = new List<RectTransform>();
        public float speed = 10;
        public RectTransform range;
        public System.Action<RectTransform> onNodeOne;
        public Direction dir = Direction.Left;
        public enum Direction
        {
            Up,
            Left,
            Right,
            Bottom,
        }
        public void Awake()
        {
            if (range == null)
            {
                range = GetComponent<RectTransform>();
            }
            // When no rects are listed, the direct children that are RectTransforms are taken, in
            // hierarchy order.
            if (rectList.Count == 0)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    var rect = transform.GetChild(i) as RectTransform;
                    if (rect != null)
                    {
                        rectList.Add(rect);
                    }
                }
            }
        }
        public void Update()
        {
            for (int i = 0; i < rectList.Count; i++)
            {
                var rect = rectList[i];
                var vec = rect.anchoredPosition;
                // The step is frame-rate independent: at speed 10 and 0.02 s per frame, a rect
                // moves 0.2 units.
                float delta = speed * Time.deltaTime;
                if (dir == Direction.Left)
                {
                    vec.x -= delta;
                }
                else if (dir == Direction.Up)
                {
                    vec.y += delta;
                }
                else if (dir == Direction.Bottom)
                {
                    vec.y -= delta;
                }
                else if (dir == Direction.Right)
                {
                    vec.x += delta;
                }
                if (dir == Direction.Left)
                {
                    var rangeVec = range.anchoredPosition;
                    // The left edge is range's anchored x minus the part of its width left of the
                    // pivot; with pivot 0.5, width 400 and x 0, the edge is at -200.
                    var rangeW = range.pivot.x * range.rect.width;
                    var rangeX = rangeVec.x - rangeW;
                    if (vec.x <= rangeX)
                    {
                        float maxX = 0;
                        RectTransform trans = null;
                        // Finds the rect furthest right, starting from the first in the list.
                        for (int j = 0; j < rectList.Count; j++)
                        {
                            var t = rectList[j].anchoredPosition;

                            if (j == 0)
                            {
                                maxX = rectList[j].anchoredPosition.x;
                                trans = rectList[j];
                            }
                            else if (t.x > maxX)
                            {
                                maxX = t.x;
                                trans = rectList[j];
                            }
                        }
                        // The new x is the rightmost rect's x plus rangeW plus that rect's width
                        // left of its pivot. Starting from 300, with rangeW 200 and a 100-wide
                        // rect at pivot 0.5, the wrapped rect goes to 550.
                        vec = trans.anchoredPosition;
                        vec.x += rangeW;
                        var tw = trans.pivot.x * trans.rect.width;
                        vec.x += tw;
                        rect.anchoredPosition = vec;
                        if (onNodeOne != null)
                        {
                            onNodeOne(rect);
                        }
                    }
                    else
                    {
                        rect.anchoredPosition = vec;
                    }
                }
                else
                {
                    rect.anchoredPosition = vec;
                }
            }
        }
    }
}
