/*
 * Shows the nearby feed as a scrolling list of moment rows taken from MommentsMa.nearbyData.
 * Refresh runs on NearbyDateOKArgs events and writes the current page's posts into the rows after
 * all earlier pages. Update asks for the next page when the list is pulled beyond its bottom, then
 * blocks further requests for three seconds.
 */
using System.Collections.Generic;
using TorroNia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UICNearby : MonoBehaviour
{
    public Transform tfContent;
    public GameObject itemPerfab;
    public Scrollbar verticalBar;
    /// <summary>
    /// Seconds that must pass after a page request before another may be sent.
    /// </summary>
    private float time = 3;
    bool isLoad;
    float curTime;

    // Use this for initialization
    void Start()
    {
        EventMa.Register(NearbyDateOKArgs.EventId, Refresh);
        // The row template is hidden 0.3 seconds after Start.
        this.Invoke("OnSetFalse", 0.3f);
    }

    void OnSetFalse()
    {
        itemPerfab.SetActive(false);
    }
    private void OnDestroy()
    {
        // Undoes the registration from Start so a destroyed panel is no longer called.
        EventMa.Unregister(NearbyDateOKArgs.EventId, Refresh);
    }
    public void Refresh()
    {
        int curPage = TorroNia.Singleton<MommentsMa>.I.nearbyPage.curPage;
        List<Data.PerUserData> mList = TorroNia.Singleton<MommentsMa>.I.nearbyData[curPage];
        // This page's rows follow the rows of the pages before it.
        int first = 0;
        // Pages start at 1. Example: pages 1 and 2 hold 12 and 5 posts and curPage is 3, so first
        // is 17 and this page fills rows 17 onward.
        for (int p = 1; p < curPage; p++) first += TorroNia.Singleton<MommentsMa>.I.nearbyData[p].Count;
        for (int i = 0; i < mList.Count; i++)
        {
            var perMoment = TorroNia.Singleton<MommentsMa>.I.GetChild(tfContent, itemPerfab, first + i);

            perMoment.GetComponent<UICMommentItem>().Refresh(mList[i]);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Below 0 means the content was dragged past its bottom end; isLoad stops one drag from
        // sending a request every frame.
        if (verticalBar.value < 0 && !isLoad)
        {
            TorroNia.Singleton<MommentsMa>.I.GetNearbyData();

            isLoad = true;
        }
        if (isLoad)
        {
            // The lock clears on the first frame after more than 3 seconds have added up.
            curTime += Time.deltaTime;
            if (curTime > time)
            {

                isLoad = false;
                curTime = 0;
            }
        }
    }

    public void CloseMommentPage()
    {
        // Rows are hidden, not destroyed.
        for (int j = 0; j < tfContent.childCount; j++)
        {
            tfContent.GetChild(j).gameObject.SetActive(false);
        }
    }

    public void SetScrollTop()
    {
        // A value of 1 is the top end of a vertical scrollbar.
        verticalBar.value = 1;
    }
}
