/*
 * Receives begin, drag and end drag events for its UI object, but every handler body is empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UICDragEvent : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public UIStartExplain explain;

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }
}
