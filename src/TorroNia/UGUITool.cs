/*
 * Helpers for uGUI: syncing a parent's child rows with a data count, filling a stat-upgrade row,
 * reparenting, and number count-up animations through DOTween or a coroutine. Further helpers
 * cover screen-to-UI coordinate conversion, dropdown selection by text and an off-screen test for
 * world points. Each method stands alone and shares no state.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    public static class UGUITool
    {
        /// <summary>
        /// Makes the parent hold at least dataCount rows by walking max(childCount, dataCount)
        /// indices: missing rows are cloned from the template, rows below dataCount are shown and
        /// the rest are hidden. For example, 3 children and 5 items clone two rows, while 5
        /// children and 2 items hide children 2 to 4. refresh is called for every index, hidden
        /// rows included.
        /// </summary>
        public static void RefreshChild(int dataCount, Transform parent, System.Action<GameObject, int> refresh, GameObject row = null)
        {
            int uiCount = parent.childCount;
            int maxCount = 0;

            if (uiCount > dataCount)
            {
                maxCount = uiCount;
            }
            else
            {
                maxCount = dataCount;
            }

            GameObject go = null;

            if (row == null)
            {
                // Without a template the first child is cloned, so the parent must already have a
                // child.
                row = parent.GetChild(0).gameObject;
            }

            for (int i = 0; i < maxCount; i++)
            {
                if (i >= uiCount)
                {
                    go = GameObject.Instantiate(row);

                    go.transform.SetParent(parent);

                    // SetParent keeps the world transform by default, so scale is reset to one
                    // after reparenting.
                    go.transform.localScale = Vector3.one;
                }
                else
                {
                    go = parent.GetChild(i).gameObject;
                }

                if (i < dataCount)
                {
                    if (go.activeInHierarchy == false)
                    {
                        go.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // activeSelf, so rows under an inactive panel are hidden too.
                    if (go.activeSelf)
                    {
                        go.gameObject.SetActive(false);
                    }
                }

                if (refresh != null)
                {
                    refresh(go, i);
                }

            }

        }

        public static void RefreshProperty(List<GameObject> propertyList, int index, string attrName, float value, float nextValue, bool isMax)
        {
            // The row must hold children named Origin, Up, ArrowImgUp and ArrowImgDown; values are
            // fractions shown as percentages, e.g. 0.25 shows "25%".
            var tf = propertyList[index].transform;

            var origin = tf.Find("Origin").GetComponent<Text>();

            var up = tf.Find("Up").GetComponent<Text>();

            var upArrorw = tf.Find("ArrowImgUp");

            var downArrow = tf.Find("ArrowImgDown");

            upArrorw.gameObject.SetActive(false);
            downArrow.gameObject.SetActive(false);

            // Equal values show the up arrow.
            if (nextValue >= value)
            {
                upArrorw.gameObject.SetActive(true);
            }
            else
            {
                downArrow.gameObject.SetActive(true);
            }

            origin.text = attrName + (value * 100).ToString() + "%";
            up.text = ((nextValue * 100).ToString() + "%");

            // At max level the Up text is replaced by a fixed label and both arrows are hidden,
            // overriding the steps above.
            if (isMax)
            {
                up.text = "满级";

                upArrorw.gameObject.SetActive(false);

                downArrow.gameObject.SetActive(false);
            }
        }

        public static void AddChild(GameObject parent, GameObject ui)
        {
            // Returning early leaves an already parented object's scale, rotation and position
            // untouched.
            if (ui.transform.parent == parent.transform)
            {
                return;
            }

            // After reparenting, the scale is set to one and the world rotation and position are
            // reset.
            ui.transform.SetParent(parent.transform);
            ui.transform.localScale = Vector3.one;
            ui.transform.rotation = Quaternion.identity;
            ui.transform.position = Vector3.zero;
        }

        public static void DoCenterChild(ScrollRect scroll, int index)
        {
            int tempIndex = 0;
            foreach (RectTransform item in scroll.content)  //计算scrollrect可视区域能显示几个道具
            {
                if (item.anchoredPosition3D.x < scroll.GetComponent<RectTransform>().rect.width)
                {
                    tempIndex = tempIndex + 1;
                }
                else
                {
                    break;
                }
            }

            float x = 1.0f / (scroll.content.childCount - tempIndex); //计算pos 百分比 1是 right边界 0 是left边界

            var centerNum = Mathf.Ceil(tempIndex / 2.0f);
        }

        /// <summary>
        /// 动画 显示数字飘动
        /// </summary>
        /// <param name="t">改变</param>
        /// <param name="oldScore">原始数值</param>
        /// <param name="newScore">改变后的数值</param>
        public static Sequence DoAnimationNum(Text t, int oldScore, int newScore, float timer = 0.4f)
        {
            var sequence = DOTween.Sequence();
            // With auto-kill off, the sequence survives completion, so it can be replayed and the
            // caller must kill it.
            sequence.SetAutoKill(false);
            sequence.Append(DOTween.To((value) =>
            {
                t.text = System.Math.Floor(value).ToString();
            }, oldScore, newScore, timer));
            return sequence;
        }

        /// <summary>
        /// 动画 显示数字飘动
        /// </summary>
        /// <param name="t">改变</param>
        /// <param name="oldScore">原始数值</param>
        /// <param name="newScore">改变后的数值</param>
        public static IEnumerator AnimationNum(Text t, int oldScore, int newScore, float time = 0.4f)
        {
            // delta is the change per second, and each 0.01 s step adds a hundredth of it; e.g. 0
            // to 100 over 0.4 s gives delta 250 and steps of 2.5, about 40 steps.
            float delta = (newScore - oldScore) / time;
            float result = oldScore;
            float frameDetail = 0.01f;
            // The loop runs while result is short of the target in the direction of travel; with
            // equal scores delta is 0 and the body runs once.
            do
            {
                result += delta * frameDetail;
                t.text = System.Math.Floor(result).ToString();
                yield return new WaitForSeconds(frameDetail);
            }
            while (delta > 0 ? result < newScore : (delta < 0 && result > newScore));
            // The exact target is written last because the floored steps can overshoot it.
            t.text = newScore.ToString();
        }

        /// <summary>
        /// uGUI 坐标转模型坐标
        /// </summary>
        /// <param name="canvas">父类画布</param>
        /// <param name="ui">要定位的ui</param>
        /// <param name="screenPos">读取屏幕为位置</param>
        /// <param name="uiCamera">ui对应的相机,UI渲染模式为ScreenSpace-Overlay时不提供此值</param>
        /// <returns></returns>
        public static Vector2 ConvertUIPos(Canvas canvas, RectTransform ui, Vector2 screenPos, Camera uiCamera)
        {
            var pos = Vector2.zero;
            // Overlay canvases need a null camera for the conversion, while the other modes use
            // uiCamera; the result is in ui's local space.
            if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(ui, screenPos, uiCamera, out pos);
            }
            else if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(ui, screenPos, null, out pos);
            }
            else if (canvas.renderMode == RenderMode.WorldSpace)
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(ui, screenPos, uiCamera, out pos);
            }

            return pos;
        }

        /// <summary>
        /// uGUI 坐标转模型世界坐标 此坐标只能用来设置给transform
        /// </summary>
        /// <param name="canvas">父类画布</param>
        /// <param name="ui">要定位的ui</param>
        /// <param name="screenPos">读取屏幕为位置</param>
        /// <param name="uiCamera">ui对应的相机,UI渲染模式为ScreenSpace-Overlay时不提供此值</param>
        /// <returns></returns>
        public static Vector3 ConvertUIWorldPos(Canvas canvas, RectTransform ui, Vector2 screenPos, Camera uiCamera)
        {
            var pos = Vector3.zero;
            // Same camera choice as ConvertUIPos, but the point lands on ui's plane in world
            // space.
            if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
            {
                RectTransformUtility.ScreenPointToWorldPointInRectangle(ui, screenPos, uiCamera, out pos);
            }
            else if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                RectTransformUtility.ScreenPointToWorldPointInRectangle(ui, screenPos, null, out pos);
            }
            else if (canvas.renderMode == RenderMode.WorldSpace)
            {
                RectTransformUtility.ScreenPointToWorldPointInRectangle(ui, screenPos, uiCamera, out pos);
            }

            return pos;
        }

        public static void SelectText(this Dropdown down, string select)
        {
            var index = 0;

            // The first option whose text matches wins; with no match, index 0 is selected.
            for (int i = 0; i < down.options.Count; i++)
            {
                if (down.options[i].text == select)
                {
                    index = i;

                    break;
                }
            }

            down.value = index;
        }

        /// <summary>
        /// 物体是否移出屏幕
        /// </summary>

        public static bool IsScreenOut(this Camera camera, Vector3 worldPos, Vector2 offsetScreen)
        {
            var screenPos = camera.WorldToScreenPoint(worldPos);
            // offsetScreen widens the screen on each side, e.g. with offset (50, 50) on a
            // 1920-wide screen, x from -50 to 1970 counts as on screen.
            if (screenPos.x < -offsetScreen.x || screenPos.x > Screen.width + offsetScreen.x)
            {
                return true;
            }
            if (screenPos.y < -offsetScreen.y || screenPos.y > Screen.height + offsetScreen.y)
            {
                return true;
            }
            return false;
        }
    }

}
