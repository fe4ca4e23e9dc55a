/*
 * Name editing dialog used in two ways, chosen by the string argument it is shown with. "self"
 * edits the player's own nickname on the profile screen and caches it. Any other value is a friend
 * id: the remark is shown on the person card and posted through FriendMa. OnUpdateNote handles the
 * friend reply, reports the result and opens the friend screen with the new name.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TorroNia;
using BestHTTP;
using BestHTTP.JSON.LitJson;
using Ma;

public class UIUpdateNote : BaseILUI {
    [SerializeField]
    public Button mBtnBack;
    [SerializeField]
    public Button mBtnDecide;
    [SerializeField]
    public InputField mInputField;
    Dictionary<string, string> dic = new Dictionary<string, string>();
    string toID;
    string nickName;
    void OnClickBtnBack(Button go)
    {
        UIMa.DisplayUI(EUI.UIUpdateNote, false);
    }
    void OnClickBtnDecide(Button go) {
        // On the self path, empty input does nothing and leaves the dialog open.
        if (toID == "self")
        {
            if (mInputField.text != "")
            {
                UISelfSet uISelfSet = UIMa.GetUI<UISelfSet>(EUI.UISelfSet);

                Text nicknameText = uISelfSet.mTextNickname;
                nicknameText.text = mInputField.text;
                if (mInputField.text.Length>0)
                {
                    uISelfSet.dic["nickname"] = mInputField.text;
                }
                mInputField.text = "";
                // The label, the "nameUpd" notice and the cached nickname all take at most 8
                // characters, while dic keeps the full text. The screen closes last, since closing
                // refreshes the profile screen from the cached nickname.
                if (nicknameText.text.Length > 8)
                {
                    nicknameText.text = nicknameText.text.Substring(0, 8);
                }
                ObserverMa.I.Notify(Obs.nameUpd, nicknameText.text);
                Singleton<PlayerMa>.I.SetPlayerCache(uISelfSet.dic);
                Singleton<PlayerMa>.I.user.nickname = nicknameText.text;
                UIMa.DisplayUI(EUI.UIUpdateNote, false);
            }
        }
        else
        {
            // The person card label changes before the request is sent, whatever the server later
            // answers.
            Text nameText = UIMa.GetUI<UIPersonCard>(EUI.UIPersonCard).mName;
            if (mInputField.text != null)
            {
                    nameText.text = mInputField.text;
                Singleton<FriendMa>.I.PostModifyFriendInfo(toID,mInputField.text,OnUpdateNote);
            }
        }
    }
    public void InitUI()
    {
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(() => { OnClickBtnBack(mBtnBack); });
        }
        if (mBtnDecide != null)
        {
            mBtnDecide.onClick.AddListener(() => { OnClickBtnDecide(mBtnDecide); });
        }
    }

    // Init 会在窗口构造完 GameObject 但 OnUIRefresh 执行前调用
    public override void NormalInit()
    {
        InitUI();
    }

    // 每次OnUIRefresh调用
    public override void NormalRefresh()
    {
        // A non-string argument gives null here, which takes the friend path on confirm.
        toID = arg as string;
        mInputField.text = "";
    }

    // 接收到关闭消息后，调用 Close
    public override void NormalClose()
    {
    }
    private void OnUpdateNote(JsonData json)
    {
        if (json["status"].ToString() == "1")
        {
            UIPopTool.ShowPop("修改昵称成功");
        }
        else
        {
            UIPopTool.ShowPop("修改昵称失败");
        }
        // The result is reported first; both outcomes then close this dialog and open the friend
        // screen.
        TorroNia.UIMa.DisplayUI(EUI.UIUpdateNote, false);
        var a = new DeleteDa();
        // The name is read before the input is cleared below; clearing it first would pass an
        // empty name.
        a.name = mInputField.text;
        a.toID = toID;
        TorroNia.UIMa.ShowUI(EUI.UIDeleteFriend, a);
        mInputField.text = "";
        UIMainMessage uIMainMessage = TorroNia.UIMa.GetUI<UIMainMessage>(EUI.UIMainMessage);
        // Switching plFriend off and then on runs its components' OnDisable and OnEnable, so
        // whatever they do on enable runs again.
        uIMainMessage.plFriend.SetActive(false);
        uIMainMessage.plFriend.SetActive(true);
    }
}
