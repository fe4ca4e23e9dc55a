// Stand-in for Unity's uGUI layout: a forced rebuild sizes the rectangles that carry a
// ContentSizeFitter to their text's preferred size.
namespace UnityEngine.UI
{
    public class ContentSizeFitter : EventSystems.UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }

        internal void Fit()
        {
            var text = GetComponent<Text>();
            var rect = transform as RectTransform;
            if (text == null || rect == null) return;
            if (horizontalFit != FitMode.Unconstrained)
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, horizontalFit == FitMode.PreferredSize ? text.preferredWidth : 0);
            if (verticalFit != FitMode.Unconstrained)
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, verticalFit == FitMode.PreferredSize ? text.preferredHeight : 0);
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Applies the enabled ContentSizeFitters of the active rectangles under the root.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            foreach (var fitter in layoutRoot.GetComponentsInChildren<ContentSizeFitter>())
                if (fitter.enabled) fitter.Fit();
        }
    }
}
