/*
 * Tracks whether the pointer is over this object; UICVideoPlay reads isON to seek the video from
 * its slider.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UICVideoHandler : MonoBehaviour, IPointerEnterHandler,IPointerExitHandler
{
    public bool isON;

    public void OnPointerEnter(PointerEventData eventData)
    {
        isON = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isON = false;
    }
}
