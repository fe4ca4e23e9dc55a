/*
 * Defines the hooks run when a UI panel is shown, hidden or destroyed, plus shared tables of UI
 * definitions, open panels and layer roots. UIHierarchyCycle implements the hooks by reading the
 * Default layer's children, where the last active child counts as the topmost panel. If that panel
 * is a UIQueueUI, it is told which panel changed. Showing a panel also tells the other active
 * UIQueueUI panels on its layer that they are no longer on top. Hiding or destroying a panel
 * refreshes the topmost one when its isBackAutoRefresh is set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 高级UI
    /// </summary>
    public abstract class UIAdvanced
    {
        //UI数值数据
        public Dictionary<string, UIDefineData> mUIInfoDicStr = new Dictionary<string, UIDefineData>();
        /// <summary>
        /// Holds the same kind of definitions as mUIInfoDicStr, keyed by id rather than by name.
        /// </summary>
        public Dictionary<int, UIDefineData> mUIInfoDic = new Dictionary<int, UIDefineData>();
        /// <summary>
        /// 保存了所有打开的UI
        /// </summary>
        public Dictionary<int, BaseUI> mUIDic = new Dictionary<int, BaseUI>();

        public Dictionary<int, List<BaseUI>> mSubUIDic = new Dictionary<int, List<BaseUI>>();
        /// <summary>
        /// 保存着游戏中所有的UI父物体
        /// </summary>
        public Dictionary<UILayer, UILayerData> mUILayerDic = new Dictionary<UILayer, UILayerData>();

        /// <summary>
        /// 默认UIRoot
        /// </summary>
        private static GameObject mUIRoot;
        /// <summary>
        /// 显示UI
        /// </summary>
        public abstract void OnShowUI(UILayerData uiLayerData, BaseUI baseUI);
        /// <summary>
        /// 显示UI
        /// </summary>
        public abstract void OnDisplayUI(UILayerData uiLayerData, BaseUI baseUI, bool display);
        /// <summary>
        /// 销毁UI
        /// </summary>
        public abstract void OnDestroyUI(UILayerData uiLayerData, BaseUI baseUI);
    }
    public class UIHierarchyCycle : UIAdvanced
    {
        public override void OnShowUI(UILayerData uiLayerData, BaseUI baseUI)
        {
            // Every active child on the shown panel's layer except the last one is told it is not
            // on top.
            CheckTopHierarchy(uiLayerData.rt);
            // FindLastUI always reads the Default layer, whatever layer the shown panel is on.
            BaseUI lastUI = FindLastUI();
            if (null != lastUI)
            {
                UIQueueUI queueUI = lastUI as UIQueueUI;
                if (null != queueUI)
                {
                    queueUI.OnShowLastUI(baseUI);
                }
            }
        }
        public override void OnDisplayUI(UILayerData uiLayerData, BaseUI baseUI, bool display)
        {
            BaseUI lastUI = FindLastUI();
            // The topmost active panel of the Default layer is refreshed with its own stored arg
            // before it is told which panel was shown or hidden.
            if (null != lastUI && lastUI.isBackAutoRefresh)
            {
                lastUI.OnUIRefresh(lastUI.arg);
            }
            if (null != lastUI)
            {
                UIQueueUI queueUI = lastUI as UIQueueUI;
                if (null != queueUI)
                {
                    if (display)
                    {
                        queueUI.OnShowLastUI(baseUI);
                    }
                    else
                    {
                        queueUI.OnCloseLastUI(baseUI);
                    }
                }
            }
        }
        public override void OnDestroyUI(UILayerData uiLayerData, BaseUI baseUI)
        {
            BaseUI lastUI = FindLastUI();
            // The refresh-then-notify order is the same as in OnDisplayUI, but the change is
            // always reported as a close.
            if (null != lastUI && lastUI.isBackAutoRefresh)
            {
                lastUI.OnUIRefresh(lastUI.arg);
            }
            if (null != lastUI)
            {
                UIQueueUI queueUI = lastUI as UIQueueUI;
                if (null != queueUI)
                {
                    queueUI.OnCloseLastUI(baseUI);
                }
            }

        }
        private void CheckTopHierarchy(RectTransform parent)
        {
            // childCount - 1 leaves out the last child, so with one child or none the loop does
            // nothing.
            for (int i = 0; i < parent.childCount - 1; ++i)
            {
                if (parent.GetChild(i).gameObject.activeInHierarchy)
                {
                    var ts = parent.GetChild(i).GetComponent<UIQueueUI>();
                    if (ts != null)
                    {
                        ts.OnNotTopHierarchy();
                    }
                }
            }
        }

        public BaseUI FindLastUI()
        {
            Transform layer = mUILayerDic[UILayer.Default].rt;
            // The walk runs backwards from the last child. For example, children A, B and C with C
            // inactive give B, whose BaseUI may be null. mUILayerDic must hold UILayer.Default, or
            // the indexer throws.
            for (int i = layer.childCount - 1; i >= 0; --i)
            {
                if (layer.GetChild(i).gameObject.activeInHierarchy)
                {
                    return layer.GetChild(i).GetComponent<BaseUI>();
                }
            }
            return null;
        }

    }
}
