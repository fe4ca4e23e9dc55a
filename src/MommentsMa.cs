/*
 * Pages through three dynamic-feed lists (square, friend, nearby) from "/api/getDynamicList" and
 * caches each received page by its page number. A Get call advances that feed's MommentPage cursor
 * and sends the request. The matching On callback parses "result", updates the page count and
 * total from the reply, stores the page's items and raises that feed's event so listeners can read
 * the dictionaries. ClearData resets all caches and cursors together. GetChild gives list screens
 * a row object, reusing existing children before it creates new ones.
 */
using BestHTTP.JSON.LitJson;
using Data;
using System.Collections.Generic;
using TorroNia;
using UnityEngine;
using Ma;

public class SquareDateOKArgs : BaseEventArgs {
    /// <summary>
    /// The id is the type's hash code, the value EventMa.Notify raises once a square page has been
    /// stored.
    /// </summary>
    public static readonly int EventId = typeof(SquareDateOKArgs).GetHashCode();
}

public class FriendDateOKArgs : BaseEventArgs
{
    public static readonly int EventId = typeof(FriendDateOKArgs).GetHashCode();
}

public class NearbyDateOKArgs : BaseEventArgs
{
    public static readonly int EventId = typeof(NearbyDateOKArgs).GetHashCode();
}

public class MommentsMa : Singleton<MommentsMa> {

    /// <summary>
    /// Sent as "page_num" in every feed request.
    /// </summary>
    private int pageSize = 20;//默认每页20个数据条
    /// <summary>
    /// friendData and nearbyData follow the same layout: the key is the page number from the reply
    /// and the value is that page's items.
    /// </summary>
    public Dictionary<int, List<PerUserData>> squareData = new Dictionary<int, List<PerUserData>>();//当前页和对应的数据，方便回看切换
    public Dictionary<int, List<PerUserData>> friendData = new Dictionary<int, List<PerUserData>>();
    public Dictionary<int, List<PerUserData>> nearbyData = new Dictionary<int, List<PerUserData>>();
    public MommentPage squarePage = new MommentPage();
    public MommentPage friendPage = new MommentPage();
    public MommentPage nearbyPage = new MommentPage();
    /// <summary>
    /// One request dictionary is shared by all three Get methods; each call clears and refills it
    /// before sending.
    /// </summary>
    Dictionary<string, string> dic = new Dictionary<string, string>();
    private MommentsMa() { }
    //清除数据，在离开首页时调用
    public void ClearData()
    {
        squareData.Clear();
        friendData.Clear();
        nearbyData.Clear();
        squarePage.Init();
        friendPage.Init();
        nearbyPage.Init();
    }
    public void GetSquareData()
    {
        // The cursor advances before the bound check. On a fresh cursor, 0 becomes 1, which is not
        // above pageCount 1, so page 1 is requested. After a reply with last_page 3, later calls
        // request 2 and then 3. A further call reaches 4, is pulled back to 3 and sends nothing.
        squarePage.curPage++;
        if (squarePage.curPage > squarePage.pageCount)
        {
            squarePage.curPage = squarePage.pageCount;
            Debug.Log("已到达最后一页");
            return;
        }
        Debug.Log("到底部更新下一页");
        dic.Clear();
        dic.Add("page", squarePage.curPage.ToString());
        dic.Add("page_num", pageSize.ToString());
        dic.Add("user_id", Singleton<PlayerMa>.I.userId);
        dic.Add("toID", "0");
        dic.Add("dynamic_type", ((int)DiscoverMa.DynamicType.Square).ToString());
        SingletonMono<HTTPMa>.I.SendHTTP("/api/getDynamicList", dic, OnGetSquareData);
    }
    public void GetFriendData()
    {
        friendPage.curPage++;
        if (friendPage.curPage > friendPage.pageCount)
        {
            friendPage.curPage = friendPage.pageCount;

            Debug.Log("已到达最后一页");
            return;
        }
        Debug.Log("到底部更新下一页");
        dic.Clear();
        dic.Add("page", friendPage.curPage.ToString());
        dic.Add("page_num", pageSize.ToString());
        dic.Add("user_id", Singleton<PlayerMa>.I.userId);
        dic.Add("toID", "0");
        dic.Add("dynamic_type", ((int)DiscoverMa.DynamicType.Friend).ToString());
        SingletonMono<HTTPMa>.I.SendHTTP("/api/getDynamicList", dic, OnGetFriendData);
    }
    public void GetNearbyData()
    {
        nearbyPage.curPage++;
        if (nearbyPage.curPage > nearbyPage.pageCount)
        {
            nearbyPage.curPage = nearbyPage.pageCount;

            Debug.Log("已到达最后一页");
            return;
        }
        Debug.Log("到底部更新下一页");
        dic.Clear();
        dic.Add("page", nearbyPage.curPage.ToString());
        dic.Add("page_num", pageSize.ToString());
        dic.Add("user_id", Singleton<PlayerMa>.I.userId);
        dic.Add("toID", "0");
        dic.Add("dynamic_type", ((int)DiscoverMa.DynamicType.Nearly).ToString());
        SingletonMono<HTTPMa>.I.SendHTTP("/api/getDynamicList", dic, OnGetNearbyData);
    }
    private void OnGetSquareData(JsonData obj)
    {
        // Only the "result" node goes to JsonUtility, which fills the DiscoverInfos fields by
        // name.
        DiscoverInfos page = UnityEngine.JsonUtility.FromJson<DiscoverInfos>(obj["result"].ToJson());
        // The server's last_page replaces the initial 1 and sets the limit that later Get calls
        // check.
        squarePage.pageCount = page.last_page;
        squarePage.total = page.total;
        // Stored under the page the reply carries, so two requests in flight each keep their own page.
        squareData[page.current_page] = page.data;
        EventMa.Notify(SquareDateOKArgs.EventId);
    }
    private void OnGetFriendData(JsonData obj)
    {
        DiscoverInfos page = UnityEngine.JsonUtility.FromJson<DiscoverInfos>(obj["result"].ToJson());
        friendPage.pageCount = page.last_page;
        friendPage.total = page.total;
        friendData[page.current_page] = page.data;
        EventMa.Notify(FriendDateOKArgs.EventId);
    }
    private void OnGetNearbyData(JsonData obj)
    {
        DiscoverInfos page = UnityEngine.JsonUtility.FromJson<DiscoverInfos>(obj["result"].ToJson());
        nearbyPage.pageCount = page.last_page;
        nearbyPage.total = page.total;
        nearbyData[page.current_page] = page.data;
        EventMa.Notify(NearbyDateOKArgs.EventId);
    }
    public GameObject GetChild(Transform tfContent, GameObject perfab, int index)
    {
        // An index inside the current child count reuses that child and shows it again if it was
        // hidden. A larger index makes a new copy of the prefab under tfContent. Either way the
        // row's UICMommentItem is reset with Init before it is returned.
        if (index < tfContent.childCount)
        {
            var child = tfContent.GetChild(index).gameObject;
            if (!child.activeSelf)
            {
                child.SetActive(true);
            }
            child.GetComponent<UICMommentItem>().Init();
            return child;
        }
        var go = GameObject.Instantiate(perfab, tfContent);
        go.GetComponent<UICMommentItem>().Init();
        if (!go.activeSelf)
        {
            go.SetActive(true);
        }
        return go;
    }
    public class MommentPage
    {
        /// <summary>
        /// Starting at pageCount 1 and curPage 0 lets the first Get call pass the check and ask for
        /// page 1; Init restores the same state.
        /// </summary>
        public int pageCount;
        public int curPage;
        public int total;
        public MommentPage()
        {
            total = 0;
            pageCount = 1;
            curPage = 0;
        }
        public void Init()
        {
            total = 0;
            pageCount = 1;
            curPage = 0;
        }
    }
}
