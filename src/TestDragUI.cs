/*
 * Logs each pointer event it receives (begin drag, drag, end drag and click) to show which UI
 * callbacks fire on this element.
 */
using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// UI拖拽测试
/// </summary>
public class TestDragUI : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IPointerClickHandler, IDragHandler
{
    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("开始点击");
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("结束点击");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("点击成功");
    }

    /// <summary>
    /// Runs on every pointer move during a drag, so it logs once per move.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log("TestDragUI s");
    }

}
