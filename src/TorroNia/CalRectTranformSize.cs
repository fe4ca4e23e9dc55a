/*
 * Sizes UI rects from their content. CalRectTranformSize sums the scaled sizeDelta of a chosen
 * list of rects, or of its direct children when the list is empty, and writes the totals onto its
 * own RectTransform on the enabled axes. Because it adds sizes up, it fits items laid end to end
 * rather than a true bounding box. CalTextSize sets a rect's width to the summed glyph advances of
 * a Text's string.
 */
using System.Collections.Generic;
using UnityEngine;
namespace TorroNia
{
    /// <summary>
    /// 计算rect 的宽高 相当于包围盒计算
    /// </summary>
    public class CalRectTranformSize : MonoBehaviour
    {
        /// <summary>
        /// When empty, the direct children of this transform are measured instead.
        /// </summary>
        public List<UnityEngine.RectTransform> calRect = new List<RectTransform>();
        public float width;
        public float height;
        /// <summary>
        /// Each flag picks an axis that is summed and written back; an axis that is off keeps its
        /// current size and its total stays 0.
        /// </summary>
        public bool isSizeWidth;
        public bool isSizeHeight;
        /// <summary>
        /// When set, inactive objects add nothing, so hiding a child shrinks the result on the next
        /// CalSize.
        /// </summary>
        public bool ignoreInActive;
        public bool isEnableCal;
        private void OnEnable()
        {
            if (isEnableCal)
            {

                CalSize();
            }
        }
        public void CalSize()
        {
            RectTransform rect = null;
            width = 0;
            height = 0;
            if (calRect.Count > 0)
            {
                for (int i = 0; i < calRect.Count; i++)
                {
                    rect = calRect[i];
                    if (ignoreInActive && !rect.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    if (isSizeWidth)
                    {
                        // Each rect adds sizeDelta times local scale: widths of 100 at scale 1 and
                        // 50 at scale 2 give 200.
                        width += rect.sizeDelta.x * rect.localScale.x;
                    }
                    if (isSizeHeight)
                    {
                        height += rect.sizeDelta.y * rect.localScale.y;
                    }
                }
            }
            else
            {
                // Only direct children are summed, in hierarchy order; grandchildren are not
                // counted.
                var childCount = transform.childCount;
                for (int i = 0; i < childCount; i++)
                {
                    rect = transform.GetChild(i) as RectTransform;
                    if (ignoreInActive && !rect.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    if (isSizeWidth)
                    {
                        width += rect.sizeDelta.x * rect.localScale.x;
                    }
                    if (isSizeHeight)
                    {
                        height += rect.sizeDelta.y * rect.localScale.y;
                    }
                }
            }
            rect = transform as RectTransform;
            if (isSizeWidth && isSizeHeight)
            {
                rect.sizeDelta = new Vector2(width, height);
            }
            else if (isSizeWidth)
            {
                rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
            }
            else if (isSizeHeight)
            {
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
            }
        }
    }
    public class CalTextSize : MonoBehaviour
    {
        /// <summary>
        /// 需要修改的节点
        /// </summary>
        public RectTransform sizeRect;
        public UnityEngine.UI.Text text;
        /// <summary>
        /// 会重新计算rect的大小 
        /// </summary>
        public void Awake()
        {
            this.CalSize();
        }
        /// <summary>
        /// Missing references fall back to this object's own RectTransform and Text.
        /// </summary>
        public void CalSize()
        {
            if (sizeRect == null)
            {
                sizeRect = GetComponent<RectTransform>();
            }
            if (text == null)
            {
                text = GetComponent<UnityEngine.UI.Text>();
            }
            CalSize(sizeRect, text);
        }
        /// <summary>
        /// Every character's advance is added into one width, with no line breaks considered. For
        /// "ab" with advances 10 and 12, the rect becomes 22 wide, set through its current anchors,
        /// and 22 is returned.
        /// </summary>
        public static float CalSize(RectTransform rect, UnityEngine.UI.Text text)
        {
            var str = text.text;
            int sumLenth = 0;//所有字符的总长度
            var font = text.font;
            font.RequestCharactersInTexture(str, text.fontSize, text.fontStyle);//将text类型写到特殊纹理中 
            CharacterInfo ci = new CharacterInfo();
            foreach (var item in str.ToCharArray())
            {
                font.GetCharacterInfo(item, out ci, text.fontSize);//获取特殊纹理中对应字符的特殊数据
                sumLenth += ci.advance;//获取单个字符的宽度，叠加为总宽度
            }
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sumLenth);
            Debug.Log("计算文字的长度 " + sumLenth);
            return sumLenth;
        }
    }
}
