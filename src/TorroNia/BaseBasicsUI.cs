using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 预设UI基类. UIBasicsMa keeps it under uiName and calls these hooks as it shows and closes it.
    /// </summary>
    public class BaseBasicsUI : MonoBehaviour
    {
        public string uiName;

        public virtual void OnInit(object arg)
        {
        }

        public virtual void OnUIRefresh(object arg)
        {
        }

        public virtual void OnUIClose()
        {
        }
    }
}
