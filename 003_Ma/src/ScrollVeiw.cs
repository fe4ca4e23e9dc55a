using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List view of moments on a ScrollRect: one scrollItemGo row per entry of scrollData, stacked from
/// the top of the content, which grows to hold them. Rows are reused by index.
/// </summary>
public class ScrollVeiw : MonoBehaviour
{
    public GameObject scrollItemGo;
    public ScrollData<ScrollDa> scrollData { get; set; } = new ScrollData<ScrollDa>();
    /// <summary>
    /// Set once the first rows are drawn.
    /// </summary>
    public bool isStart;

    /// <summary>
    /// Draws every entry of scrollData from the top.
    /// </summary>
    public void OnAddHead()
    {
        RectTransform content = GetComponent<ScrollRect>().content;
        float y = 0;
        for (int i = 0; i < scrollData.allDatas.Count; i++)
        {
            GameObject row = i < content.childCount ? content.GetChild(i).gameObject : Instantiate(scrollItemGo, content);
            row.SetActive(true);
            row.GetComponent<ScrollViewItem>().RefreshData(scrollData.allDatas[i]);
            RectTransform rt = row.transform as RectTransform;
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -y);
            y += rt.sizeDelta.y;
        }
        content.sizeDelta = new Vector2(content.sizeDelta.x, y);
    }
}
