// Stand-in for Unity's uGUI: components keep their state and fire their events.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }
}
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { public virtual bool IsActive() => isActiveAndEnabled; }
}
namespace UnityEngine.UI
{
    public abstract class Graphic : EventSystems.UIBehaviour { }
}
