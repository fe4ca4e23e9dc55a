/*
 * Shows a paged list of dynamics of type 5 for toID in a scroll view, reusing item objects under
 * contentTf. OnEnable hides every item and asks the server for page 1. Update then requests the
 * next page through AddItem once the list is pulled past its bottom. Each reply goes to OnGetData,
 * which stores the page count, lets DiscoverMa add the entries to datas and has Resfresh fill
 * cells for the newest page only.
 */
using System.Collections.Generic;
using BestHTTP.JSON.LitJson;
using Data;
using DG.Tweening;
using Ma;
using TorroNia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DynamicNode : TorroNia.SingletonMono<DynamicNode>
{
    /// <summary>
    /// Last page number from the latest reply; it stays 0 until the first reply arrives, so Update
    /// requests nothing before then.
    /// </summary>
    private int total;
    public GameObject mMomment;
    public Transform contentTf;
    public ScrollRect scroll;

    private float scrollPercent = 0;
    /// <summary>
    /// Time.time of the last page request; Update waits over 1 second after it, so one long pull
    /// does not send several requests.
    /// </summary>
    private float lastTimer = 0;

    // 原始的好友ID
    public string toID;
    // 是否是我自己的动态(详情里的)
    public bool isMe;

    //剩余多少留言发文字
    public int leftNum;
    
    private Dictionary<string, string> dic = new Dictionary<string, string>();

    
    
    private int curPage = 1;
    public ScrollData<ScrollDa> datas = new ScrollData<ScrollDa>();
    
    private void OnEnable()
    {
        //每次打开界面时重置
        for (int i = 0; i < contentTf.childCount; i++)
        {
            contentTf.GetChild(i).gameObject.SetActive(false);
        }

        GetDataFromHttp();
    }

    private void Update()
    {
        scrollPercent = scroll.verticalNormalizedPosition;
        // 当滑动条滑动到最底部时
        if (scrollPercent < 0 && Time.time - lastTimer > 1  && curPage < total)
        {
            lastTimer = Time.time;
            // 显示加载Item
            AddItem();
        }
    }
    
    
    
    
    private void AddItem()
    {
        if (curPage >= total)
        {
            return;
        }
        
        // Raised before the reply arrives, because Resfresh uses curPage to find where the new
        // page starts in datas.
        curPage++;
        dic.Clear();
        dic.Add("page", curPage.ToString());
        dic.Add("page_num", "20");
        dic.Add("user_id", PlayerMa.I.userId);
        dic.Add("to_id", toID);
        dic.Add("dynamic_type", "5"); // 0表示自己关注的  1表示所有人发布的   5表示个人的动态
        Debug.Log(curPage.ToString() + "-" + toID);
        HTTPMa.I.SendHTTP("/api/getDynamicList", dic, OnGetData, BestHTTP.HTTPMethods.Get);
    }
    
    private void GetDataFromHttp()
    {
        curPage = 1;
        datas.ClearAll();
        dic.Clear();
        dic.Add("page", "1");
        dic.Add("page_num", "20");
        dic.Add("user_id", PlayerMa.I.userId);
        dic.Add("to_id", toID);
        dic.Add("dynamic_type", "5"); // 0表示自己关注的  1表示所有人发布的   5表示个人的动态
        HTTPMa.I.SendHTTP("/api/getDynamicList", dic, OnGetData,BestHTTP.HTTPMethods.Get);
    }

    private void OnGetData(JsonData obj)
    {
        var package = JsonUtility.FromJson<DiscoverInfos>(obj["result"].ToJson());
        total = package.last_page;
        DiscoverMa.I.GetPerUserData(datas, package);
        Resfresh();
    }

    public void Resfresh()
    {
        var count = datas.allDatas.Count;
        // Only the current page gets cells: with curPage 3 and 47 entries, i runs from 40 to 46,
        // and items 0 to 39 keep their earlier cells.
        for (int i = (curPage - 1) * 20; i < count; i++)
        {
            var go = GetChild();
            go.transform.SetAsLastSibling();
            var cell = go.GetComponent<UICMyMomment>();
            cell.index = i;
            cell.Refresh(datas.allDatas[i]);
            cell.isMe = isMe;
        }
    }

    private GameObject GetChild()
    {
        int childCount = contentTf.childCount;
        for (int i = 0; i < childCount; i++)
        {
            var go = contentTf.GetChild(i).gameObject;
            if (!go.activeSelf)
            {
                go.SetActive(true);
                return go;
            }
        }
        // No hidden item is left, so a new one is cloned from mMomment under contentTf.
        var newGo = GameObject.Instantiate(mMomment, contentTf);
        newGo.SetActive(true);
        return newGo;
    }
}
