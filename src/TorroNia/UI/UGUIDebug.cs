/*
 * Draws labelled markers on a UI for integer ids, reusing one prefab instance per id. DebugId
 * creates or moves a marker and flags it as shown, and Clear flags all markers as hidden. Update
 * applies those flags to the markers' active state each frame, so callers can clear and then
 * re-mark only the live ids.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace TorroNia.UI
{
    /// <summary>
    /// 显示锁定点
    /// </summary>
    public class UGUIDebug : MonoBehaviour
    {
        /// <summary>
        /// 挂载父节点
        /// </summary>
        public RectTransform target;

        /// <summary>
        /// One marker per id; entries are never removed, only hidden.
        /// </summary>
        public Dictionary<int, DebugImg> imageDic = new Dictionary<int, DebugImg>();
        /// <summary>
        /// 显示ui点
        /// </summary>
        public GameObject debugPre;

        /// <summary>
        /// 是否开启
        /// </summary>
        public bool isDebug = true;

        /// <summary>
        /// Set in Awake to the most recently awakened instance.
        /// </summary>
        public static UGUIDebug I = null;

        public void Awake()
        {
            I = this;
        }

        public void DebugId(int id, string val, Vector3 screenPos)
        {
            if (!isDebug)
            {
                return;
            }
            DebugImg img = null;
            if (imageDic.ContainsKey(id))
            {
                img = imageDic[id];
                img.text.text = val.ToString();
            }
            else
            {
                img = GetImg();
                imageDic.Add(id, img);

                img.text.text = val.ToString();
            }
            // The marker's background is renamed to its id and moved to screenPos as a world
            // position.
            img.back.name = id.ToString();
            img.back.transform.position = screenPos;
            img.isShow = true;
        }

        public void Update()
        {
            if (isDebug)
            {
                foreach (KeyValuePair<int, DebugImg> pair in imageDic)
                {
                    Image im = pair.Value.back;
                    if (pair.Value.isShow != im.gameObject.activeInHierarchy)
                    {
                        im.gameObject.SetActive(pair.Value.isShow);
                    }
                }
            }
            else
            {
                // With debugging off, every marker is forced inactive each frame, whatever its
                // isShow says.
                foreach (KeyValuePair<int, DebugImg> pair in imageDic)
                {
                    pair.Value.back.gameObject.SetActive(false);
                }
            }
        }

        public void Clear()
        {
            foreach (KeyValuePair<int, DebugImg> pair in imageDic)
            {
                pair.Value.isShow = false;
            }
        }

        private DebugImg GetImg()
        {
            // SetParent keeps the clone's world position; DebugId then moves it.
            GameObject go = Instantiate(debugPre);
            go.transform.SetParent(target);
            return new DebugImg()
            {
                back = go.GetComponentInChildren<Image>(),
                text = go.GetComponentInChildren<Text>(),
            };
        }

        public class DebugImg
        {
            /// <summary>
            /// 背景图
            /// </summary>
            public Image back;
            /// <summary>
            /// 值
            /// </summary>
            public Text text;
            /// <summary>
            /// 是否显示
            /// </summary>
            public bool isShow;
        }
    }
}
