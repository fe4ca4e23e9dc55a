/*
 * Sets MapInteraction's isStopMove while a pointer is pressed on this element and clears it when
 * the pointer is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class UICClickRelease : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public void OnPointerUp(PointerEventData eventData)
    {
        MapInteraction.I.isStopMove = false;

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        MapInteraction.I.isStopMove = true;
    }
}
