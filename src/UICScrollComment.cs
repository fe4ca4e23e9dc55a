/*
 * Pools comment rows under a ScrollRect's content. GetChildItem reuses the first inactive child,
 * reset to the template size, or else instantiates the template with a ScrollViewItem and
 * top-centre anchors. AddAllNode takes one row per entry, grows it by that entry's perH and fills
 * it, and ClearAll deactivates every row so the rows can be reused. Start must run before these
 * calls, since it reads the content and the default size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICScrollComment : MonoBehaviour
{
    public GameObject scrollItemGo;
    private RectTransform content;
    private float spacing;
    public Vector2 defualtDelta;

    private void Start()
    {
        content = GetComponent<ScrollRect>().content;
        // The template size is captured once; reused rows are reset to it, so a row's extra height
        // comes only from its current perH.
        defualtDelta = scrollItemGo.GetComponent<RectTransform>().sizeDelta;

        spacing = 15f;
    }

    public GameObject GetChildItem()
    {
        for (int i = 0; i < this.content.childCount; i++)
        {
            GameObject child = this.content.GetChild(i).gameObject;
            if (!child.activeSelf)
            {
                child.GetComponent<RectTransform>().sizeDelta = defualtDelta;
                child.SetActive(true);
                return child;
            }
        }
        GameObject newRow = UnityEngine.Object.Instantiate<GameObject>(this.scrollItemGo, this.content.transform);
        ScrollViewItem scrollViewItem = newRow.GetComponent<ScrollViewItem>();
        if (scrollViewItem == null) scrollViewItem = newRow.AddComponent<ScrollViewItem>();
        scrollViewItem.Init();
        newRow.transform.localScale = Vector3.one;
        newRow.transform.localPosition = Vector3.zero;
        newRow.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1);
        newRow.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1);
        newRow.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        return newRow;
    }

    public void AddAllNode(ScrollCommentData[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            GameObject row = this.GetChildItem();
            row.GetComponent<RectTransform>().sizeDelta = row.GetComponent<RectTransform>().sizeDelta + new Vector2(0, arr[i].perH);

            if (row.TryGetComponent<UICCommentScrollItem>(out UICCommentScrollItem item))
            {
                item.RefreshData(arr[i].data);
            }
            // Each row is moved to the front, so the last entry in arr ends up first among the
            // content's children.
            row.transform.SetAsFirstSibling();
        }
    }

    public void ClearAll()
    {
        for (int i = 0; i < this.content.childCount; i++)
        {
            GameObject child = this.content.GetChild(i).gameObject;
            if (child.activeSelf) child.SetActive(false);
        }
        content.sizeDelta = new Vector2(content.sizeDelta.x, 0);
    }
}
