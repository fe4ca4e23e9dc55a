/*
 * Manages layered UI screens identified by integer ids. Init builds four stretched layer roots
 * under the UI root, each with its own canvas sorting order, and AddUIInfo and AddUIId register
 * prefab paths and type names. ShowUI either brings an open screen back or loads, initialises and
 * registers a new one, then places it under its layer with its own overriding Canvas. DisplayUI
 * hides or shows a screen, and DestroyUI removes it. An optional UIAdvanced receives the live
 * dictionaries and is told through hooks whenever a screen is shown, hidden or destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace TorroNia
{
    /// <summary>
    /// 管理一层一层的UI, 控制节点UI显示和关闭
    /// </summary>
    public static class UIMa
    {
        /// <summary>
        /// Definitions by prefab name, filled by AddUIInfo alongside mUIInfoDic.
        /// </summary>
        private static Dictionary<string, UIDefineData> mUIInfoDicStr = new Dictionary<string, UIDefineData>();
        private static Dictionary<int, UIDefineData> mUIInfoDic = new Dictionary<int, UIDefineData>();
        /// <summary>
        /// Open UI instances by id. An entry stays while its UI is hidden and is removed only in
        /// DestroyUI.
        /// </summary>
        private static Dictionary<int, BaseUI> mUIDic = new Dictionary<int, BaseUI>();
        /// <summary>
        /// 主UI下挂载的子UI
        /// </summary>
        private static Dictionary<int, List<BaseUI>> mSubUIDic = new Dictionary<int, List<BaseUI>>();
        /// <summary>
        /// Layer roots and sorting orders, filled once by Init; every layer lookup throws until
        /// then.
        /// </summary>
        private static Dictionary<UILayer, UILayerData> mUILayerDic = new Dictionary<UILayer, UILayerData>();

        private static bool isInit = false;

        /// <summary>
        /// Hooks set by AddUIExtend. They are called before a new or reopened UI is shown, after a
        /// UI is hidden, and before one is destroyed.
        /// </summary>
        private static Action<UILayerData, BaseUI> onShowUI;
        private static Action<UILayerData, BaseUI, bool> onDisplayUI;
        private static Action<UILayerData, BaseUI> onDestroyUI;

        private static GameObject mUIRoot;
        /// <summary>
        /// UI根节点
        /// </summary>
        public static GameObject UIRoot
        {
            get { return mUIRoot; }
            set { mUIRoot = value; }
        }
        /// <summary>
        /// Runs only once; later calls return at once, even when they pass a different root.
        /// </summary>
        public static void Init(GameObject uiRoot)
        {
            if (isInit)
            {
                return;
            }
            mUIRoot = uiRoot;
            if (mUIRoot == null)
            {
                // With no root given, a new object named UI is created and kept across scene
                // loads.
                mUIRoot = new GameObject("UI");
                GameObject.DontDestroyOnLoad(mUIRoot);
            }
            // Each layer's value becomes the sortingOrder of every canvas placed in it, so Top at
            // 3000 draws above Popup at 2000, and so on down to Background at 0.
            isInit = true;
            // ShowPop/ShowBulletPop send UIPopTextArgs; SystemPop draws the text.
            EventMa.Register<UIPopTextArgs>(UIPopTextArgs.EventId, a => UIPopTool.SystemPop(a.text));
            mUILayerDic.Add(UILayer.Background, new UILayerData() { sortingOrder = 0 });
            mUILayerDic.Add(UILayer.Default, new UILayerData() { sortingOrder = 1000 });
            mUILayerDic.Add(UILayer.Popup, new UILayerData() { sortingOrder = 2000 });
            mUILayerDic.Add(UILayer.Top, new UILayerData() { sortingOrder = 3000 });
            Transform trs = null;
            foreach (KeyValuePair<UILayer, UILayerData> pair in mUILayerDic)
            {
                string name = pair.Key.ToString();
                //创建UILayer根节点
                trs = mUIRoot.transform.Find(name);
                RectTransform rt = null;
                // An existing child with the layer's name is reused as it is; otherwise a new
                // child is created and stretched to fill the root.
                if (trs == null)
                {
                    GameObject go = new GameObject();
                    go.name = name;
                    trs = go.transform;
                    trs.SetParent(mUIRoot.transform);
                    trs.localPosition = Vector3.zero;
                    trs.rotation = Quaternion.identity;
                    trs.localScale = Vector3.one;

                    //设置RectTransform的值，按照Cancas的宽高进行充满
                    rt = go.AddComponent<RectTransform>();
                    rt.anchorMax = Vector2.one;
                    rt.anchorMin = Vector2.zero;
                    rt.offsetMax = Vector2.zero;
                    rt.offsetMin = Vector2.zero;
                }
                else
                {
                    rt = trs as RectTransform;
                }

                //将组件挂在到dic中
                pair.Value.rt = rt;
            }
        }
        /// <summary>
        /// UI附加功能类
        /// </summary>
        /// <param name="uiAdvanced"></param>
        public static void AddUIExtend(UIAdvanced uiAdvanced)
        {
            // These assign the same dictionary instances, so the extension sees and can change the
            // live state.
            uiAdvanced.mUIInfoDicStr = mUIInfoDicStr;
            uiAdvanced.mUIInfoDic = mUIInfoDic;
            uiAdvanced.mUIDic = mUIDic;
            uiAdvanced.mSubUIDic = mSubUIDic;
            uiAdvanced.mUILayerDic = mUILayerDic;
            // Each call subscribes again, so adding one extension twice doubles its callbacks.
            onShowUI += uiAdvanced.OnShowUI;
            onDisplayUI += uiAdvanced.OnDisplayUI;
            onDestroyUI += uiAdvanced.OnDestroyUI;
        }
        /// <summary>
        /// 通过UILayer获得UILayerData
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public static UILayerData GetUILayer(UILayer layer)
        {
            return mUILayerDic[layer];
        }

        /// <summary>
        /// ui路径
        /// </summary>
        /// <param name="id"></param>
        /// <param name="path"></param>
        public static void AddUIInfo(int id, string path)
        {
            // Example: UI/Main/Shop becomes path UI/Main/Shop.prefab and name Shop. With no slash,
            // LastIndexOf gives -1 and the whole file name is kept.
            if (!path.EndsWith(".prefab"))
            {
                path += ".prefab";
            }
            UIDefineData uiInfo = new UIDefineData();
            int index = path.LastIndexOf("/");
            string name = path.Substring(index + 1);
            name = name.Substring(0, name.Length - ".prefab".Length);
            uiInfo.name = name;
            uiInfo.id = id;
            uiInfo.path = path;
            // A repeated name or id makes Dictionary.Add throw; a repeated id throws only after
            // the name has already been added.
            mUIInfoDicStr.Add(uiInfo.name, uiInfo);
            mUIInfoDic.Add(id, uiInfo);
        }
        /// <summary>
        /// ui id
        /// </summary>
        /// <param name="uiName"></param>
        /// <param name="id"></param>
        public static void AddUIId(string uiName, int id)
        {
            // Maps a class name to its id for ShowUI<T>() and GetUI<T>(); both throw if the name
            // was never registered.
            mUIType.Add(uiName, id);
        }

        /// <summary>
        /// 获得UI定义的信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static UIDefineData GetUIDefineData(int id)
        {
            // Throws for an id that was never passed to AddUIInfo.
            return mUIInfoDic[id];
        }

        #region ShowUI
        /// <summary>
        /// 显示UI
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static T ShowUI<T>(object arg = null) where T : BaseUI
        {
            return ShowUI<T>(mUIType[typeof(T).Name], arg);
        }

        public static BaseUI ShowUI(int type, object arg = null)
        {
            return ShowUI<BaseUI>(type, arg);
        }
        public static BaseUI ShowUI(string uiName, object arg = null)
        {
            // An unknown name gives null rather than throwing.
            if (mUIInfoDicStr.ContainsKey(uiName))
            {
                return ShowUI(mUIInfoDicStr[uiName].id, arg);
            }
            return null;
        }
        /// <summary>
        /// 显示UI
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static T ShowUI<T>(int type, object arg = null) where T : BaseUI
        {
            // An id with no definition gives null.
            if (!mUIInfoDic.ContainsKey(type))
            {
                return default(T);
            }
            BaseUI baseUi;
            UILayerData layer;
            //判断是否已经打开
            if (mUIDic.ContainsKey(type))
            {
                // When the UI is already open, the hook runs, the UI is reactivated if needed,
                // given the new arg and refreshed, and moved to the end of its layer's children.
                var bUi = mUIDic[type];
                UILayerData openLayer = mUILayerDic[bUi.uiLayer];
                if (onShowUI != null)
                {
                    onShowUI(openLayer, bUi);
                }
                if (!bUi.gameObject.activeInHierarchy)
                {
                    bUi.gameObject.SetActive(true);
                }
                bUi.arg = arg;
                bUi.OnUIRefresh(arg);
                bUi.transform.SetAsLastSibling();
                return bUi as T;
            }

            baseUi = CreateUI(type, arg);

            if (null == baseUi)
            {
                return default(T);
            }
            baseUi.uiType = type;
            // If OnInit returns false, the instance is destroyed and null is returned; nothing is
            // registered.
            if (!baseUi.OnInit(arg))
            {
                Debug.LogError("UI init failed : " + type + "  " + baseUi.GetType().Name);
                GameObject.Destroy(baseUi.gameObject);
                return default(T);
            }

            // uiLayer is read from the UI itself, so it must hold its final value once OnInit has
            // returned.
            layer = mUILayerDic[baseUi.uiLayer];
            if (onShowUI != null)
            {
                onShowUI(layer, baseUi);
            }

            mUIDic.Add(type, baseUi);

            baseUi.arg = arg;
            // The refresh runs before the UI gets its Canvas settings and is parented under the
            // layer.
            baseUi.OnUIRefresh(arg);
            if (baseUi.GetComponent<GraphicRaycaster>() == null)
            {
                baseUi.gameObject.AddComponent<GraphicRaycaster>();
            }
            Canvas canvas = baseUi.GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = baseUi.gameObject.AddComponent<Canvas>();
            }
            // overrideSorting makes the UI's Canvas use the layer's order instead of its parent's,
            // so every UI in a layer shares that order.
            canvas.overrideSorting = true;
            canvas.sortingOrder = layer.sortingOrder;
            canvas.transform.SetAsLastSibling();
            // Passing false keeps local values; the anchors and offsets below then stretch the UI
            // over the whole layer.
            baseUi.transform.SetParent(layer.rt, false);
            RectTransform rt = baseUi.transform as RectTransform;
            rt.anchorMax = Vector2.one;
            rt.anchorMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;
            return baseUi as T;
        }
        private static BaseUI CreateUI(int type, object arg)
        {
            UnityEngine.Object prefabGo = null;
            UIDefineData uiInfo = mUIInfoDic[type];
            // isResources selects Resources.Load with resourcesPath; otherwise ResourcesMa.Load is
            // used with the .prefab path.
            if (uiInfo.isResources)
            {
                prefabGo = Resources.Load<UnityEngine.Object>(uiInfo.resourcesPath);
            }
            else if (mUIInfoDic.ContainsKey(type))
            {
                prefabGo = ResourcesMa.Load<UnityEngine.Object>(uiInfo.path);
            }
            if (null == prefabGo)
            {
                Debug.LogError(uiInfo.path + " is not exit");
                return null;
            }
            var t = GameObject.Instantiate(prefabGo) as GameObject;
            // Activated in case the prefab was saved inactive.
            t.SetActive(true);
            BaseUI ui = t.GetComponent<BaseUI>();
            // A prefab without a BaseUI on its root is destroyed and its asset unloaded.
            if (null == ui)
            {
                Debug.LogError("没有UI_Base " + uiInfo.path);
                GameObject.Destroy(t);
                Resources.UnloadAsset(prefabGo);
                return null;
            }

            return ui;
        }
        #endregion

        /// <summary>
        /// 删除UI
        /// </summary>
        /// <param name="type"></param>
        public static void DestroyUI(int type)
        {
            // Unknown ids are ignored. The hook and OnUIDestroy run before the object is destroyed
            // and removed, and sub-UI lists are left as they are.
            if (mUIDic.ContainsKey(type))
            {
                BaseUI baseUi = mUIDic[type];
                UILayerData layer = mUILayerDic[baseUi.uiLayer];
                if (onDestroyUI != null)
                {
                    onDestroyUI(layer, baseUi);
                }
                baseUi.OnUIDestroy();
                GameObject.Destroy(baseUi.gameObject);
                mUIDic.Remove(type);
            }
        }

        /// <summary>
        /// 显示隐藏UI
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isDisplay"></param>
        public static void DisplayUI(int type, bool isDisplay = false)
        {
            if (!mUIDic.ContainsKey(type))
            {
                return;
            }
            BaseUI bUi = mUIDic[type];
            // Does nothing when the UI is absent or already in the requested state. isDisplay
            // defaults to false, which hides.
            if (bUi.gameObject.activeInHierarchy == isDisplay)
            {
                return;
            }
            bUi.gameObject.SetActive(isDisplay);
            // Showing only reactivates the UI: there is no refresh, no OnUIClose and no hook.
            if (isDisplay)
            {
                return;
            }
            UILayerData layer = mUILayerDic[bUi.uiLayer];

            // Hiding calls OnUIClose and then the display hook with false.
            bUi.OnUIClose();
            if (onDisplayUI != null)
            {
                onDisplayUI(layer, bUi, isDisplay);
            }
        }

        /// <summary>
        /// T对应的Ui类型
        /// </summary>
        private static Dictionary<string, int> mUIType = new Dictionary<string, int>();
        /// <summary>
        /// 获得UI
        /// </summary>
        /// <returns></returns>
        public static T GetUI<T>() where T : BaseUI
        {
            var uiid = mUIType[typeof(T).Name];
            if (mUIDic.ContainsKey(uiid))
            {
                return mUIDic[uiid] as T;
            }
            return default(T);
        }
        /// <summary>
        /// 获得ui
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <returns></returns>
        public static T GetUI<T>(int type) where T : BaseUI
        {
            if (mUIDic.ContainsKey(type))
            {
                return mUIDic[type] as T;
            }
            return default(T);
        }
        /// <summary>
        /// UI是否显示
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsShowUI(int type)
        {
            // True only while the UI is registered and active in the hierarchy, so a hidden parent
            // also makes it count as not shown.
            return mUIDic.ContainsKey(type) && mUIDic[type].gameObject.activeInHierarchy;
        }
        /// <summary>
        /// 刷新UI
        /// </summary>
        /// <param name="type"></param>
        public static void RefreshUI(int type, object args)
        {
            if (mUIDic.ContainsKey(type))
            {
                mUIDic[type].OnUIRefresh(args);
            }
        }

        /// <summary>
        /// Groups sub UIs under subId, creating the list on first use; the same UI can be added
        /// twice.
        /// </summary>
        public static void AddSubUI(int subId, BaseUI subUI)
        {
            if (!mSubUIDic.ContainsKey(subId))
            {
                mSubUIDic[subId] = new List<BaseUI>();
            }
            mSubUIDic[subId].Add(subUI);
        }
        /// <summary>
        /// 关闭该层ui
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="ignoreUI">忽略的UI</param>
        public static void CloseAllUI(UILayer layer, int ignoreUI = -1)
        {
            // The default ignoreUI of -1 leaves out only a UI whose uiType is -1.
            foreach (KeyValuePair<int, BaseUI> pair in mUIDic)
            {
                if (pair.Value.uiLayer == layer && pair.Value.uiType != ignoreUI)
                {
                    pair.Value.UIClose();
                }
            }
        }
    }
}
