/*
 * Finds which UI element is under the mouse, to tell UI clicks from clicks in the 3D scene. Start
 * picks a GraphicRaycaster, its own component first and otherwise any in the scene, and stores it
 * in a static field. GetOverUI can then be called from anywhere once an instance has started; the
 * last instance to start wins.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Text;
namespace TorroNia
{
    /// <summary>
    /// 这个脚本一个场景只需要有一个
    /// 判定UGUI在鼠标下是什么物体，用来区分3D场景点击 和 UI点击是不同的操作
    /// </summary>
    public class UGUIOverGUI : MonoBehaviour
    {

        public GraphicRaycaster gr;
        public static GraphicRaycaster staticGR;
        public bool isDebug = false;
        public static bool isStaticDebug = false;
        /// <summary>
        /// 鼠标下的物体
        /// </summary>
        public bool isOverDebug = false;
        // Start is called before the first frame update
        void Start()
        {
            if (gr == null)
            {
                gr = GetComponent<GraphicRaycaster>();
            }
            if (gr == null)
            {
                gr = GameObject.FindObjectOfType<GraphicRaycaster>();
            }
            staticGR = gr;
            isStaticDebug = isDebug;
        }

        // Update is called once per frame
        void Update()
        {

        }
        /// <summary>
        /// 获取鼠标下面的UI
        /// </summary>
        /// <returns></returns>
        public static GameObject GetOverUI(GraphicRaycaster gr = null)
        {
            // A raycaster passed in takes precedence over the stored one; with neither, null is
            // returned.
            if (gr == null)
            {
                gr = staticGR;
            }
            if (gr == null)
            {
                return null;
            }
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            gr.Raycast(data, results);
            // With debug on, every hit is logged, not just the one returned.
            if (isStaticDebug)
            {
                StringBuilder res = new StringBuilder();
                for (int i = 0; i < results.Count; i++)
                {
                    res.AppendLine(results[i].gameObject.name);
                }
                if (results.Count > 0)
                {
                    Debug.Log("鼠标点击的UGUI " + res.ToString());
                }
            }
            // The first raycast result is returned, or null when nothing is under the mouse.
            if (results.Count >= 1)
                return results[0].gameObject;
            else
                return null;
        }
    }
}
