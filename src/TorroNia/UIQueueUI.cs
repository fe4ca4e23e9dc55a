namespace TorroNia
{
    /// <summary>
    /// A UI that UIHierarchyCycle tells when a UI opens over it or closes over it, and when it is no
    /// longer on top of its layer.
    /// </summary>
    public class UIQueueUI : BaseUI
    {
        public virtual void OnShowLastUI(BaseUI ui)
        {
        }

        public virtual void OnCloseLastUI(BaseUI ui)
        {
        }

        public virtual void OnNotTopHierarchy()
        {
        }
    }
}
