/*
 * Settings menu that routes each row button to a sub-screen or an action by the row's position
 * among its siblings, plus a back button that closes the screen. Two rows ask for confirmation
 * through UIMessage before clearing local caches or chat records. The last row logs out by zeroing
 * the stored token lifetimes and showing the login screen.
 */
using Data;
using System.Collections.Generic;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置
/// </summary>
public class UISet : BaseILUI
{
    [SerializeField] public Button mBtnBack;

    [SerializeField] private List<Button> mBtnRows;

    private void OnClickBtnBack(Button go)
    {
        UIClose();
    }

    private void OnClickBtnRows(Button go)
    {
        // The row is chosen by its sibling index in the hierarchy, not its position in mBtnRows,
        // so reordering row objects in the scene changes what each one does. Index 4 has no
        // action.
        var index = go.transform.GetSiblingIndex();
        if(index == 0)
        {
            UIMa.ShowUI(EUI.UISetMessage);
        }
        else if(index == 1)
        {
            UIMa.ShowUI(EUI.UISetPrivacy);
        }
        else if(index == 2)
        {
            UIMa.ShowUI(EUI.UIMessage, new UIMessage.UIMessageData
            {
                onOK = ()=>{
                    TIMMa.I.cleanDatabases();
                    Debug.Log("关闭了 清理缓存");
                },
                title = "确定清楚本地所有语言和图片缓存吗?",
              
            });
        }
        else if( index==3 ) {
            UIMa.ShowUI(EUI.UIMessage, new UIMessage.UIMessageData
            {
                onOK = () => {
                    TIMMa.I.CleanChatData();
                    Debug.Log("关闭了 清理聊天记录");
                },
                title = "确定清除所有聊天记录吗?",

            });
        }
        
        else if (index == 4)
        {
            
        }
        else if (index == 5)
        {
            UIMa.ShowUI(EUI.UIAboutAPK);
        }
        else if (index == 6)
        {
            UIMa.ShowUI(EUI.UIFeedback);
        }
        else if (index == 7)
        {
            UIMa.ShowUI(EUI.UISoftwareProtocol);

        }
        else if (index == 8)
        {
            QuitLogin();
        }
    }


    public void InitUI()
    {
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(() => { OnClickBtnBack(mBtnBack); });
        }


        for (int i = 0; i < mBtnRows.Count; i++)
        {
            // Copying the element into a local gives each listener its own button; a lambda
            // capturing i would see i's final value after the loop.
            var item = mBtnRows[i];
            if(mBtnRows!=null)
            {
                mBtnRows[i].onClick.AddListener(() => { OnClickBtnRows(item); });
            }
        }

    }

    public override void NormalInit()
    {
        InitUI();
    }

    public override void NormalRefresh()
    {
       

    }

    public override void NormalClose()
    {

    }

    //APP退出登陆
    private void QuitLogin()
    {

        // Both token lifetimes are set to 0 before the login screen opens, and the main bottom bar
        // is hidden.
        PlayerData.I.AccessTokenExpiresIn = 0;
        PlayerData.I.RefreshTokenExpiresIn = 0;
        UIMa.ShowUI(EUI.UILogin);
        UIMa.DisplayUI(EUI.UIMainBottom, false);
    }



}
