/*
 * Recommended nearby-users panel. Enabling, RefreshRecommend and each sex filter button hide all
 * rows and request nearby users from FriendMa. OnGetNearbyInfo then fills up to 30 pooled
 * UICNearbyItem rows by index. The sort button toggles the filter panel, and each filter choice
 * closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using Ma;
using BestHTTP;
using BestHTTP.JSON.LitJson;
using System;

public class UICRecommendPL : MonoBehaviour
{
    public Transform content;
    public GameObject nearbyItem;
    public Button btnSort;
    public GameObject plSort;
    public Button btnMale;
    public Button btnFemale;
    public Button btnAll;

    void Start()
    {
        btnSort.onClick.AddListener(OnBtnSort);
        btnMale.onClick.AddListener(OnBtnMale);
        btnFemale.onClick.AddListener(OnBtnFemale);
        btnAll.onClick.AddListener(OnBtnAll);
    }
    public void RefreshRecommend()
    {
        InActiveList();
        // Only this path checks FriendNearby; OnEnable and the filter buttons request without
        // checking it.
        if (PlayerData.I.FriendNearby > 0)
        {
            TorroNia.Singleton<FriendMa>.I.PostNearbyUser(FriendMa.ESex.All, OnGetNearbyInfo);
        }
        else
        {
            TorroNia.UIPopTool.ShowPop("未开启定位");
        }
    }

    private void OnEnable()
    {
        InActiveList();
        TorroNia.Singleton<FriendMa>.I.PostNearbyUser(FriendMa.ESex.All, OnGetNearbyInfo);
    }
    private void OnGetNearbyInfo(JsonData json)
    {
        // Reads HTTPMa.returnJson rather than the json argument.
        NearbyListJson obj = JsonUtility.FromJson<NearbyListJson>(TorroNia.SingletonMono<HTTPMa>.I.returnJson);
        // An empty result shows the popup and hides the wait circle.
        if (obj.result.Count <= 0)
        {
            TorroNia.UIPopTool.ShowPop("附近5km是无人区哦");
            TorroNia.UIMa.DisplayUI(EUI.UIWaitCircle, false);
            return;
        }
        // At most 30 rows are filled; e.g. 45 results show the first 30.
        int count = obj.result.Count;
        if (count > 30)
        {
            count = 30;
        }
        for (int i = 0; i < count; i++)
        {
            // Row i shows result i; rows beyond count stay hidden from the earlier InActiveList.
            GetChildItem(i).GetComponent<UICNearbyItem>().RefreshItem(obj.result[i]);
        }
        TorroNia.UIMa.DisplayUI(EUI.UIWaitCircle, false);

    }
    GameObject GetChildItem(int index)
    {
        GameObject obj=null;
        // An index past the last child instantiates a new row. Rows are filled in order from 0, so
        // the new row ends up at that index.
        if (index >= content.childCount)
        {
            obj = GameObject.Instantiate(nearbyItem, content);
            if (!obj.activeSelf)
                obj.SetActive(true);
        }
        else 
        {
            obj = content.GetChild(index).gameObject;
            if (!obj.activeSelf)
                obj.SetActive(true);
        }
        return obj;
    }

    private void OnBtnSort()
    {
        if (plSort.activeSelf)
        {
            plSort.SetActive(false);
        }
        else
        {
            plSort.SetActive(true);
        }
    }
    private void OnBtnMale()
    {
        InActiveList();
        TorroNia.Singleton<FriendMa>.I.PostNearbyUser(FriendMa.ESex.Man, OnGetNearbyInfo);
        plSort.SetActive(false);
    }
    private void OnBtnFemale()
    {
        InActiveList();
        TorroNia.Singleton<FriendMa>.I.PostNearbyUser(FriendMa.ESex.Girl, OnGetNearbyInfo);
        plSort.SetActive(false);
    }
    private void OnBtnAll()
    {
        InActiveList();
        TorroNia.Singleton<FriendMa>.I.PostNearbyUser(FriendMa.ESex.All, OnGetNearbyInfo);
        plSort.SetActive(false);
    }
    /// <summary>
    /// Hides every row before a new request, so old results vanish while the reply is pending.
    /// </summary>
    void InActiveList()
    {
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }

}
