/*
 * Report panel for a user or a post. Start fetches the report reasons once and turns each into a
 * toggle named by the reason id. NormalRefresh reads a TipsOffInfos argument to pick the target
 * and endpoint. Submit sends the active toggle's name as report_type to reportUser or
 * dynamicReport, and OnTipsOff shows the server message and hides the panel.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TorroNia;
using TorroNia.AutoQuote;
using Data;
using BestHTTP.JSON;
using BestHTTP.JSON.LitJson;
using Ma;

[AAutoQuote]
public class UITipsOffPanel : BaseILUI
{

    [SerializeField]
    public Text mText;
    [SerializeField]
    public Button mSubmitBtn;
    [SerializeField]
    public Button mReturnBtn;
    [SerializeField]
    public GameObject mTogGroup;
    //已选好的 某个人信息UserID
    public string selectUserID;

    /// <summary>
    /// Picks the endpoint: true reports a user, false reports a post.
    /// </summary>
    public bool isReportUser;

    public GameObject tipsItem;

    public InputField mInputFiled;

    private ToggleGroup toggleGroup;

    private void OnClickSubmitBtn(Button go)
    {
        Dictionary<string, string> dataDic = new Dictionary<string, string>();
        dataDic.Add("user_id", PlayerMa.I.userId);
        dataDic.Add("be_report_user_id", selectUserID);
        Debug.Log(selectUserID + "---" + toggleGroup.GetFirstActiveToggle().gameObject.name);
        // report_type is the toggle's GameObject name, which OnGetReportInfo sets to the reason
        // id.
        dataDic.Add("report_type", toggleGroup.GetFirstActiveToggle().gameObject.name);
        dataDic.Add("report_content", mText.text);
        if (isReportUser) {
            HTTPMa.I.SendHTTP("/api/reportUser", dataDic, OnTipsOff, BestHTTP.HTTPMethods.Post);
        }
        else
        {
            HTTPMa.I.SendHTTP("/api/dynamicReport", dataDic, OnTipsOff, BestHTTP.HTTPMethods.Post);
        }
    }

    private void OnClickReturnBtn(Button go)
    {
        UIMa.DisplayUI(EUI.UICTipsOffPanel, false);
    }

    public void InitUI()
    {
        if (mSubmitBtn != null)
        {
            mSubmitBtn.onClick.AddListener(() => { OnClickSubmitBtn(mSubmitBtn); });
        }

        if (mReturnBtn != null)
        {
            mReturnBtn.onClick.AddListener(() => { OnClickReturnBtn(mReturnBtn); });
        }
    }

    private void Start()
    {
        InitUI();
        // toggleGroup is fetched before the reason request goes out, since OnGetReportInfo assigns
        // it to each toggle.
        toggleGroup = mTogGroup.GetComponent<ToggleGroup>();

        Dictionary<string, string> dataDic = new Dictionary<string, string>();
        HTTPMa.I.SendHTTP("/api/getReportInfo", dataDic, OnGetReportInfo);

    }

    public override void NormalRefresh()
    {
        this.mInputFiled.text = "";
        //先关闭所有Tiem  然后重置值
        foreach (var item in tipItems)
        {
            item.SetActive(false);
        }
        
        // arg must hold a TipsOffInfos carrying the target id and whether a user or a post is
        // reported.
        TipsOffInfos info = arg as TipsOffInfos;
        this.isReportUser = info.isReportUser;
        this.selectUserID = info.selectUserID;
    }

    public override void NormalUpdate()
    {
        
    }

    private void OnGetReportInfo(JsonData json)
    {
        // The whole response is parsed as ReportListJson; the first reason starts selected so a
        // submit has an active toggle.
        ReportListJson infos = JsonUtility.FromJson<ReportListJson>(json.ToJson());
        for (var i=0;i < infos.result.Count;i++)
        {
            //获取到子物体 的脚本
            GameObject child = GetChild();
            child.name= infos.result[i].id.ToString();
            child.GetComponentInChildren<Text>().text = infos.result[i].name;
            child.GetComponent<Toggle>().group = toggleGroup;
            if (i == 0)
            {
                child.GetComponent<Toggle>().isOn = true;
            }
        }
    }

    List<GameObject> tipItems = new List<GameObject>();
    /// <summary>
    /// Returns an inactive pooled item after activating it, or else instantiates a new one under
    /// the toggle group.
    /// </summary>
    private GameObject GetChild()
    {
        foreach (var item in tipItems)
        {
            if (!item.activeSelf)
            {
                item.SetActive(true);
               return item;
            }
        }
        return Instantiate(tipsItem, mTogGroup.transform);
    }

    private void OnTipsOff(JsonData jd)
    {
        Debug.Log(jd["message"].ToString());
        UIPopTool.ShowPop(jd["message"].ToString());
        // The panel hides after any response, whatever its status.
        UIMa.DisplayUI(EUI.UICTipsOffPanel, false);
    }
}
