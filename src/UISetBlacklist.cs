/*
 * Lists the player's blocked users. Each refresh hides every row under content, requests
 * /api/getBlockUserFriendList for the player, and fills one row per result. Rows are pooled, so
 * hidden rows are reused before new ones are cloned from itemTemplate.
 */
using BestHTTP;
using BestHTTP.JSON.LitJson;
using Data;
using Ma;
using System.Collections.Generic;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;


public class UISetBlacklist : BaseILUI
{
    [SerializeField] public Button mBtnBack;


    public Transform content;
    public GameObject itemTemplate;

    //返回
    private void OnClickBtnBack(Button go)
    {
        UIClose();
    }

    public void InitUI()
    {
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(() => { OnClickBtnBack(mBtnBack); });
        }
    }

    public override void NormalInit()
    {
        InitUI();
    }

    private Dictionary<string, string> dic = new Dictionary<string, string>();

    public override void NormalRefresh()
    {
        int count = content.childCount;
        for (int i = 0; i < count; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }

        dic.Clear();
        dic.Add("user_id", PlayerMa.I.userId);
        HTTPMa.I.SendHTTP("/api/getBlockUserFriendList",dic,OnGetBlackList, HTTPMethods.Get);
    }
    void OnGetBlackList(JsonData obj)
    {
        Debug.Log(obj["result"].ToJson());
        // The whole response, not just result, is mapped onto BlackListJson, whose result list
        // holds the entries.
        BlackListJson blackListJson = JsonMapper.ToObject<BlackListJson>(obj.ToJson());
        RefreshBlack(blackListJson);
    }

    void RefreshBlack(BlackListJson data)
    {


        int count = data.result.Count;
        for (int i = 0; i < count; i++)
        {
            GetChlid().GetComponent<UICBlackItem>().Refresh(data.result[i]);
        }
    }
    /// <summary>
    /// Returns the first inactive child after activating it, or a new active clone of itemTemplate.
    /// With 3 pooled rows and 5 results, the 3 rows are reused and 2 are created; rows beyond the
    /// result count stay hidden from NormalRefresh.
    /// </summary>
    private GameObject GetChlid()
    {
        int count = content.childCount;
        for (int i = 0; i < count; i++)
        {
            var child = content.GetChild(i).gameObject;
            if (!child.activeSelf)
            {
                child.SetActive(true);
                return child;
            }
        }

        var obj = Instantiate(itemTemplate, content);
        obj.SetActive(true);
        return obj;
    }
    public override void NormalClose()
    {

    }

}
