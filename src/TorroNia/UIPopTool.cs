/*
 * Shows short text pop-ups. ShowPop and ShowBulletPop only publish a UIPopTextArgs event under
 * UIPopTextArgs.EventId. SystemPop builds the visible text on the first Canvas found, centred, in
 * black built-in Arial at fontSize, with a USystemPop attached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    public class UIPopTool
    {
        /// <summary>
        /// Shared by every later SystemPop call.
        /// </summary>
        public static int fontSize = 45;
        public static void ShowPop(string text, Vector3 pos)
        {
            //提示动画
            EventMa.Notify(UIPopTextArgs.EventId, new UIPopTextArgs()
            {
                text = text,
                isSetPos = true,
                position = pos
            });
        }
        public static void ShowPop(string text)
        {
            //提示动画
            EventMa.Notify(UIPopTextArgs.EventId, new UIPopTextArgs()
            {
                text = text,
            });
        }

        public static void ShowBulletPop(string text)
        {
            //提示动画
            EventMa.Notify(UIPopTextArgs.EventId, new UIPopTextArgs()
            {
                text = text,
                isBulletPop = true
            });
        }

        public static void SystemPop(string text)
        {
            // Uses whichever active Canvas FindObjectOfType returns first.
            Canvas mainCanvas = GameObject.FindObjectOfType<Canvas>();
            GameObject popPanel = new GameObject();
            // Adding a Text also gives the object a RectTransform, which GetComponent reads back
            // below.
            Text popText = popPanel.AddComponent<Text>();
            popText.text = text;
            popPanel.transform.SetParent(mainCanvas.transform);
            RectTransform tsPanel = popPanel.GetComponent<RectTransform>();
            popPanel.AddComponent<USystemPop>();
            // A new RectTransform is anchored at its parent's centre, so a zero position puts the
            // text in the middle of the canvas.
            tsPanel.anchoredPosition = Vector3.zero;
            popText.font = UnityEngine.Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
            popText.fontSize = fontSize;
            tsPanel.sizeDelta = new Vector2(450, 450);
            popText.alignment = TextAnchor.MiddleCenter;
            popText.color = Color.black;
            // Clicks pass through the pop-up.
            popText.raycastTarget = false;
            popText.name = "POP";
        }
    }
}
