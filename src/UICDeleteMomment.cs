/*
 * Confirmation panel for deleting a moment. The delete button sends dynamicId to the delete
 * endpoint; the reply removes entry index from the shared DynamicNode list, refreshes it, hides
 * the panel and shows the person-card UI. Either cancel button only hides the panel.
 */
using System.Collections.Generic;
using BestHTTP;
using BestHTTP.JSON.LitJson;
using Ma;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UICDeleteMomment : MonoBehaviour
{
    public Button btnCancel;
    public Button btnDelete;
    public Button btnCancel2;
    DynamicNode dynamicNode;
    public int index;
    public string dynamicId;
    /// <summary>
    /// 是否在动态详情页面
    /// </summary>
    public bool isDetail;
    void Start()
    {
        btnCancel.onClick.AddListener(OnBtnCancel);
        btnDelete.onClick.AddListener(OnBtnDelete);
        btnCancel2.onClick.AddListener(OnBtnCancel);
        dynamicNode = SingletonMono<DynamicNode>.I;
    }

    private void OnBtnCancel()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 点击删除
    /// </summary>
    private void OnBtnDelete()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("dynamic_id", dynamicId);
        Debug.Log(dynamicId);
        //详情界面
        if (isDetail)
        {
            // Cleared so the flag does not carry over to the next deletion; the detail view is
            // closed before the request is sent.
            isDetail = false;
            //关闭评论界面
            transform.parent.GetComponent<UIMomentDetail>().UIClose();
        }
        HTTPMa.I.SendHTTP("/api/dynamicDel", dic, OnDelete, HTTPMethods.Post);
    }

    private void OnDelete(JsonData obj)
    {
        Debug.Log(obj["message"].ToJson());
        dynamicNode.datas.RemoveIndex(index);
        dynamicNode.Resfresh();
        gameObject.SetActive(false);
        UIMa.ShowUI(EUI.UIPersonCard);
    }
}
