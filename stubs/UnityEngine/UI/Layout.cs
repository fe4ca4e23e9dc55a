// Stand-in for Unity's uGUI layout: a forced rebuild sizes the rectangles that carry a
// ContentSizeFitter to their text's preferred size (or to the rows of their VerticalLayoutGroup), then
// stacks the rows of each VerticalLayoutGroup.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    /// <summary>Stacks its active children from the top of its rectangle down, each at its own height.</summary>
    public class VerticalLayoutGroup : EventSystems.UIBehaviour
    {
        public float spacing { get; set; }

        IEnumerable<RectTransform> Rows => transform.children.OfType<RectTransform>().Where(r => r.gameObject.activeSelf);

        internal float preferredHeight => Rows.Sum(r => r.rect.height) + spacing * Math.Max(0, Rows.Count() - 1);

        internal void Arrange()
        {
            float top = ((RectTransform)transform).rect.yMax;
            foreach (var row in Rows)
            {
                row.localPosition = new Vector3(row.localPosition.x, top - (1 - row.pivot.y) * row.rect.height, row.localPosition.z);
                top -= row.rect.height + spacing;
            }
        }
    }

    public class ContentSizeFitter : EventSystems.UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }

        internal void Fit()
        {
            var text = GetComponent<Text>();
            var group = GetComponent<VerticalLayoutGroup>();
            var rect = transform as RectTransform;
            if (text == null && group == null || rect == null) return;
            if (horizontalFit != FitMode.Unconstrained && text != null)
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, horizontalFit == FitMode.PreferredSize ? text.preferredWidth : 0);
            if (verticalFit != FitMode.Unconstrained)
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, verticalFit != FitMode.PreferredSize ? 0 : text != null ? text.preferredHeight : group.preferredHeight);
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Applies the enabled ContentSizeFitters of the active rectangles under the root, the inner ones
        /// first, then stacks the rows of the enabled VerticalLayoutGroups.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            foreach (var fitter in Enumerable.Reverse(layoutRoot.GetComponentsInChildren<ContentSizeFitter>()))
                if (fitter.enabled) fitter.Fit();
            foreach (var group in layoutRoot.GetComponentsInChildren<VerticalLayoutGroup>())
                if (group.enabled) group.Arrange();
        }
    }
}
