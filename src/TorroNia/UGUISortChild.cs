/*
 * Lines up the direct children of a RectTransform along one axis, in child order, with a fixed gap
 * between them. Sort first totals the children's widths and heights plus the gaps into fields. It
 * then walks the children again and passes each one to a per-axis helper, which sets its
 * anchoredPosition from a running offset and leaves the other coordinate at 0. Nothing here reacts
 * to children being added, removed or resized, so Sort has to be called again after such changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    public class UGUISortChild : MonoBehaviour
    {
        public RectTransform rt;
        public LayoutType layoutType = LayoutType.Up;
        public LayoutDirection direction;
        public float space = 0f;

        private float maxHeight;
        private float maxWidth;
        private float maxSpace;
        private float cellWidth;
        private float cellHeight;

        public void Awake()
        {
            if (rt == null)
            {
                rt = this.GetComponent<RectTransform>();
            }
        }
        public void Sort()
        {
            // Repeats the Awake lookup so that Sort also works when it is called before Awake has
            // run.
            if (rt == null)
            {
                rt = this.GetComponent<RectTransform>();
            }

            List<RectTransform> items = new List<RectTransform>();
            // These totals are reset here so that repeated Sort calls do not add onto the totals
            // from earlier runs.
            maxHeight = 0f;
            maxWidth = 0f;
            cellWidth = 0f;
            cellHeight = 0f;
            maxSpace = 0f;
            for (int i = 0; i < rt.childCount; i++)
            {
                RectTransform item = rt.GetChild(i) as RectTransform;

                items.Add(item);
                maxWidth += item.rect.width;
                maxHeight += item.rect.height;

                // Gaps go only between children, so n children add n-1 gaps to each total.
                if (i < rt.childCount - 1)
                {
                    maxWidth += space;
                    maxHeight += space;
                    maxSpace += space;
                }
            }

            float addUpWidth = 0f;
            float addUpHeight = 0f;
            for (int i = 0; i < items.Count; i++)
            {
                if (direction == LayoutDirection.Horizontal)
                {
                    SortHorizontalCell(ref addUpWidth, items[i], i);
                }
                else
                {
                    SortVerticalCell(ref addUpHeight, items[i], i);
                }
            }
        }

        private void SortHorizontalCell(ref float addUpWidth, RectTransform item, int i)
        {
            if (layoutType == LayoutType.Center)
            {
                // Centre mode starts at minus half the total run, so with maxWidth 320 the first
                // child sits at -160; each later one adds one gap.
                item.anchoredPosition = new Vector2(-maxWidth / 2 + addUpWidth + space * i, 0f);
                addUpWidth += item.rect.width;
            }else {
                // Up and Bottom both take this branch: the first child sits at x 0 and the rest
                // follow to the right, with no half-width offset, unlike the vertical helper.
                item.anchoredPosition = new Vector2(addUpWidth + space * i, 0f);
                addUpWidth += item.rect.width;
            }
        }

        private void SortVerticalCell(ref float addUpHeight, RectTransform item, int i)
        {
            // Subtracting half the height places each child's centre, not its top edge, at the
            // running offset.
            float halfHeight = item.rect.height / 2;
            if (layoutType == LayoutType.Center)
            {
                // With heights 40 and 60 and space 10, maxHeight is 110. The first child gets
                // 55-20=35 and the second gets 55-40-30-10=-25, so the stack spans 55 to -55.
                item.anchoredPosition = new Vector2(0f, maxHeight / 2f + addUpHeight - halfHeight- space*i);
            }
            else {
                // Stacks downward from zero, one gap per preceding child; the running total
                // excludes the gaps.
                item.anchoredPosition = new Vector2(0f, addUpHeight - halfHeight - space * i);
            }
            // Moves down by the full height only, because the gaps are applied separately through
            // space*i.
            addUpHeight -= item.rect.height;
        }

        public enum LayoutType
        {
            Up,
            Center,
            Bottom
        }
        public enum LayoutDirection
        {
            Horizontal,
            Vertical
        }
    }
}
