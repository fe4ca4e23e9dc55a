using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List view of moments on a ScrollRect: one scrollItemGo row per entry of scrollData, stacked from
/// the top of the content, which grows to hold them. Rows are reused by index; rows past the end
/// are hidden. Pulled past its end, the list asks for the next page of the feed shown.
/// </summary>
public class ScrollVeiw : MonoBehaviour
{
    public GameObject scrollItemGo;
    public ScrollData<ScrollDa> scrollData { get; set; } = new ScrollData<ScrollDa>();
    /// <summary>
    /// Set once the first rows are drawn.
    /// </summary>
    public bool isStart;

    private int drawn;
    private float lastAsk;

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
        for (int i = scrollData.allDatas.Count; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
        content.sizeDelta = new Vector2(content.sizeDelta.x, y);
        drawn = scrollData.allDatas.Count;
    }

    /// <summary>
    /// A next page arrives without an event, so the rows are drawn again when the data has grown.
    /// </summary>
    private void Update()
    {
        if (!isStart)
        {
            return;
        }
        if (GetComponent<ScrollRect>().verticalNormalizedPosition < 0 && Time.time - lastAsk > 1)
        {
            lastAsk = Time.time;
            DiscoverMa.I.AddDiscoverInfos(DiscoverMa.I.dynamicType);
        }
        if (drawn != scrollData.allDatas.Count)
        {
            OnAddHead();
        }
    }
}
