/*
 * Opens, closes and destroys simple UI prefabs kept by name in a static dictionary. The first
 * ShowUI for a name loads the prefab from Resources at path plus the name, instantiates it under
 * mUIRoot, and runs OnInit and OnUIRefresh. Later calls reuse that instance, reactivate it and
 * only refresh it. Closing deactivates the instance and keeps it for reuse, while DestroyUI also
 * drops it from the dictionary and destroys it. mUIRoot and path must be set before the first
 * ShowUI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace TorroNia
{
    /// <summary>
    /// 预设UI管理类
    /// </summary>
    public static class UIBasicsMa
    {
        /// <summary>
        /// 打开后挂载到的根节点
        /// </summary>
        public static GameObject mUIRoot;

        /// <summary>
        /// 资源路径
        /// </summary>
        public static string path;

        /// <summary>
        /// 是否寻址模式
        /// </summary>
        public static bool isAddress = false;

        /// <summary>
        /// 预设UI集合
        /// </summary>
        private static Dictionary<string, BaseBasicsUI> mUIDic =
            new Dictionary<string, BaseBasicsUI>();

        /// <summary>
        /// 获得界面
        /// </summary>
        /// <param name="uiName"></param>
        /// <returns></returns>
        public static T GetUI<T>(string uiName) where T : BaseBasicsUI
        {
            if (mUIDic.ContainsKey(uiName))
            {
                return mUIDic[uiName] as T;
            }
            return null;
        }

        /// <summary>
        /// 通过UI类型获得变量
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetUI<T>() where T : BaseBasicsUI
        {
            // Matches the exact runtime type, not subclasses, and returns the first hit in
            // dictionary order.
            BaseBasicsUI t = null;
            foreach (var kv in mUIDic)
            {
                if (kv.Value.GetType() == typeof(T))
                {
                    t = kv.Value;
                    break;
                }
            }
            return t as T;
        }

        /// <summary>
        /// 显示界面
        /// </summary>
        /// <param name="uiName"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static BaseBasicsUI ShowUI(string uiName, object arg = null)
        {
            return ShowUI<BaseBasicsUI>(uiName, arg);
        }

        /// <summary>
        /// Returns null when the shown UI is not a T, even though it is still shown.
        /// </summary>
        private static T ShowUI<T>(string uiName, object arg = null)
            where T : BaseBasicsUI
        {
            // The name is appended with no separator, so path needs its trailing slash: path UI/
            // with name Shop loads UI/Shop.
            string uiPath = path;
            uiPath += uiName;
            BaseBasicsUI t = null;
            if (mUIDic.ContainsKey(uiName))
            {
                t = mUIDic[uiName];
                // A reused UI gets OnUIRefresh only; OnInit runs once per instance.
                if (!t.gameObject.activeInHierarchy)
                {
                    t.gameObject.SetActive(true);
                }
                t.OnUIRefresh(arg);
            }
            else
            {
                GameObject prefabGo = null;
                if (!isAddress)
                {
                    prefabGo = Resources.Load<GameObject>(uiPath);
                }
                if (prefabGo == null)
                {
                    Debug.LogError("没有找到UI: " + uiPath);
                    return null;
                }
                var uiGo = GameObject.Instantiate(prefabGo);
                // Passing false keeps the prefab's local layout under the root instead of its
                // world position.
                uiGo.transform.SetParent(mUIRoot.transform, false);

                t = uiGo.GetComponent<BaseBasicsUI>();
                // Registered before OnInit, so a lookup by name from inside OnInit already finds
                // it.
                mUIDic.Add(uiName, t);
                uiGo.gameObject.SetActive(true);
                t.uiName = uiName;
                t.OnInit(arg);
                t.OnUIRefresh(arg);
            }
            return t as T;
        }

        public static T ShowUI<T>(object arg = null) where T : BaseBasicsUI
        {
            // The class name serves as both the UI name and the prefab name.
            return ShowUI<T>(typeof(T).Name, arg);
        }

        public static T CloseUI<T>(string uiName) where T : BaseBasicsUI
        {
            BaseBasicsUI t = null;
            if (mUIDic.ContainsKey(uiName))
            {
                t = mUIDic[uiName];
                // The instance stays registered, so the next ShowUI with this name reuses it.
                t.gameObject.SetActive(false);
                t.OnUIClose();
            }
            return t as T;
        }

        public static BaseBasicsUI CloseUI(string uiName)
        {
            BaseBasicsUI t = null;
            if (mUIDic.ContainsKey(uiName))
            {
                t = mUIDic[uiName];
                t.gameObject.SetActive(false);
                t.OnUIClose();
            }
            return t;
        }

        /// <summary>
        /// 通过UI类型关闭UI
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T CloseUI<T>() where T : BaseBasicsUI
        {
            BaseBasicsUI t = null;
            foreach (var kv in mUIDic)
            {
                if (kv.Value.GetType() == typeof(T))
                {
                    t = kv.Value;
                    break;
                }
            }
            if (t != null)
            {
                // Unlike the name-based CloseUI overloads, this one does not call OnUIClose.
                t.gameObject.SetActive(false);
            }
            return t as T;
        }

        public static T DestroyUI<T>(string uiName) where T : BaseBasicsUI
        {
            BaseBasicsUI t = null;
            if (mUIDic.ContainsKey(uiName))
            {
                t = mUIDic[uiName];
                t.gameObject.SetActive(false);
                t.OnUIClose();
                mUIDic.Remove(uiName);
                // Destroy takes effect at the end of the frame, and the returned reference then
                // points at a destroyed object.
                GameObject.Destroy(t.gameObject);
            }
            return t as T;
        }
    }
}
