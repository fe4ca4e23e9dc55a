// Stand-in for the Joystick Pack's base class: Horizontal and Vertical follow the pointer dragged over the background.
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [SerializeField] protected RectTransform background;
    Vector2 input;

    public float Horizontal => input.x;
    public float Vertical => input.y;

    protected virtual void Start() { }

    public virtual void OnPointerDown(PointerEventData eventData) => OnDrag(eventData);

    public void OnDrag(PointerEventData eventData)
    {
        var radius = background.sizeDelta / 2;
        input = (Vector2)background.InverseTransformPoint(eventData.position) / radius;
        HandleInput(input.magnitude, input.normalized, radius, null);
    }

    protected virtual void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (magnitude > 1) input = normalised;
    }

    public virtual void OnPointerUp(PointerEventData eventData) => input = Vector2.zero;

    /// <summary>The anchored position that puts the background's pivot on a screen point.</summary>
    protected Vector2 ScreenPointToAnchoredPosition(Vector2 screenPosition)
    {
        Vector2 local = background.parent.InverseTransformPoint(screenPosition);
        return background.anchoredPosition + local - (Vector2)background.localPosition;
    }
}

public class VariableJoystick : Joystick { }
