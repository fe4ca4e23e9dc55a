using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 界面基类. UIMa shows it on its layer, sets uiType and arg, and hides or destroys it.
    /// </summary>
    public class BaseUI : MonoBehaviour
    {
        /// <summary>
        /// The argument of the last ShowUI.
        /// </summary>
        public object arg;
        /// <summary>
        /// The id UIMa shows this UI under.
        /// </summary>
        public int uiType;
        public UILayer uiLayer = UILayer.Default;
        /// <summary>
        /// Refresh again when the UI over it is closed or destroyed.
        /// </summary>
        public bool isBackAutoRefresh = true;
        /// <summary>
        /// Events registered through it are removed when this UI is destroyed.
        /// </summary>
        public EventControl eventc = new EventControl();

        /// <summary>
        /// Returning false makes UIMa destroy the UI instead of showing it.
        /// </summary>
        public virtual bool OnInit(object arg)
        {
            return true;
        }

        public virtual void OnUIRefresh(object arg)
        {
        }

        public virtual void OnUIClose()
        {
        }

        /// <summary>
        /// Called by UIMa.DestroyUI just before the object is destroyed.
        /// </summary>
        public virtual void OnUIDestroy()
        {
        }

        /// <summary>
        /// Hides this UI through UIMa; it stays registered and can be shown again.
        /// </summary>
        public void UIClose()
        {
            UIMa.DisplayUI(uiType, false);
        }

        protected virtual void OnDestroy()
        {
            eventc.UnRegisterEvent();
        }
    }
}
