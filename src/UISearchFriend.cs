/*
 * Friend search screen: the search button sends the typed text through FriendMa.PostAddFriend and
 * shows a wait spinner, which OnGetAddFriendInfo hides before showing the server's message. Other
 * buttons open the own QR code screen or the scanner. Back hides this object directly instead of
 * calling UIClose.
 */
using System;
using BestHTTP.JSON.LitJson;
using Ma;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UISearchFriend : BaseILUI
{
    [SerializeField]
    public UnityEngine.UI.Button mBtnBack;
    [SerializeField]
    public UnityEngine.UI.InputField mInputField;
    [SerializeField]
    public UnityEngine.UI.Button mBtnScanCode;
    [SerializeField]
    public UnityEngine.UI.Button mBtnScan;
    [SerializeField]
    public UnityEngine.UI.Button mBtnSearch;
    private void OnClickBtnBack(UnityEngine.UI.Button go)
    {
        base.gameObject.SetActive(false);
    }
    private void OnClickBtnScanCode(UnityEngine.UI.Button go)
    {
        UIMa.ShowUI(EUI.UISelfQRCode);
    }
    private void OnClickBtnScan(UnityEngine.UI.Button go)
    {
        UIMa.ShowUI(EUI.UIScanCode);
    }
    private void OnClickBtnSearch(UnityEngine.UI.Button go)
    {
        // Only an exactly empty string is rejected, so whitespace is sent as typed.
        if (mInputField.text=="")
        {
            UIPopTool.ShowPop("搜索信息是空的");
            return;
        }
        // The typed text goes as the id argument of PostAddFriend, the same call UIScanCode makes
        // with a scanned id.
        Singleton<FriendMa>.I.PostAddFriend(mInputField.text,OnGetAddFriendInfo);
        UIMa.ShowUI<UIWaitCircle>(EUI.UIWaitCircle);
    }
    public void InitUI()
    {
        if (this.mBtnBack != null)
        {
            this.mBtnBack.onClick.AddListener(delegate() { OnClickBtnBack (this.mBtnBack); });
        }
        if (this.mBtnScanCode != null)
        {
            this.mBtnScanCode.onClick.AddListener(delegate() { OnClickBtnScanCode (this.mBtnScanCode); });
        }
        if (this.mBtnScan != null)
        {
            this.mBtnScan.onClick.AddListener(delegate() { OnClickBtnScan (this.mBtnScan); });
        }
        if (this.mBtnSearch != null)
        {
            this.mBtnSearch.onClick.AddListener(delegate() { OnClickBtnSearch (this.mBtnSearch); });
        }
    }

    public override void NormalInit()
    {
        InitUI();
    }
    
    public override void NormalRefresh()
    {
    }

    void OnGetAddFriendInfo(JsonData obj)
    {
        // The spinner is hidden first, whatever the outcome.
        UIMa.DisplayUI(EUI.UIWaitCircle,false);
        Debug.Log(obj.ToJson());
        string message = Convert.ToString(obj["message"]);
        // Both outcomes show message and empty the field. Status "1" also opens UIMainMessage with
        // false as its argument.
        if (obj["status"].ToString()=="1")
        {
            UIPopTool.ShowPop(message);
            UIMa.ShowUI(EUI.UIMainMessage,false);
            mInputField.text = "";
        }
        else
        {
            UIPopTool.ShowPop(message);
            mInputField.text = "";
        }
    }

}
