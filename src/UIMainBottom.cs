/*
 * Runs the bottom tab bar that switches between the main page, messages, moments and the "me"
 * page. NormalInit wires the clicks, records each tab's starting sprite as its unselected look,
 * highlights the first tab and lists the panels a tab switch must hide. Each tab click runs the
 * same steps: swap the icons, hide every listed panel through CloseAllUI, show the target panel,
 * then call TIMMa.ShowConversationUI. Only the message tab passes 1 to that call; the other tabs
 * pass 0.
 */
using System.Collections.Generic;
using DG.Tweening;
using TorroNia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
public class UIMainBottom : BaseILUI
{
    #region Inspector 序列化

    /// <summary>
    /// Position i in this list matches whiteIconSpr[i], but ChangeIcon picks the selected sprite
    /// from iconSpr by the button's sibling index, so the list order and the hierarchy order should
    /// match.
    /// </summary>
    [SerializeField] private List<Button> mBottom;
    [SerializeField] public Button mBtnMain;
    [SerializeField] public Button mBtnMessage;
    [SerializeField] public Button mBtnDiscover;
    [SerializeField] public Button mBtnMe;
    public List<Sprite> iconSpr = new List<Sprite>();
    public List<Sprite> whiteIconSpr=new List<Sprite>();
    public GameObject goTipsOff;
    public GameObject goComment;
    /// <summary>
    /// Filled in NormalInit. CloseAllUI hides each of these panels before any tab shows its own, so
    /// a panel that is left out here can stay visible under the new tab.
    /// </summary>
    private List<int> uiCol=new List<int>();
    #endregion

    private int curPanel=EUI.UIMain;

    #region 按钮回调
    private void OnClickBottom(Button go)
    {
    }

    private void OnClickBtnMain(Button go)
    {
        // The sibling index becomes the index into iconSpr. For example, the third child of the
        // bar gets iconSpr[2].
        ChangeIcon(go, go.transform.GetSiblingIndex());

        CloseAllUI();

        TorroNia.UIMa.ShowUI(EUI.UIMain);
        TorroNia.Singleton<TIMMa>.I.ShowConversationUI(0);
    }

    private void OnClickBtnMessage(Button go)
    {
        ChangeIcon(go, go.transform.GetSiblingIndex());

        CloseAllUI();

        TorroNia.UIMa.ShowUI(EUI.UIMainMessage);
        TorroNia.Singleton<TIMMa>.I.ShowConversationUI(1);
    }

    private void OnClickBtnDiscover(Button go)
    {
        ChangeIcon(go, go.transform.GetSiblingIndex());

        CloseAllUI();

        // The moments tab also opens the wait circle on top of its page.
        TorroNia.UIMa.ShowUI(EUI.UIMommentsPage);
        TorroNia.UIMa.ShowUI(EUI.UIWaitCircle);
        TorroNia.Singleton<TIMMa>.I.ShowConversationUI(0);
    }
    private void OnClickBtnMe(Button go)
    {
        ChangeIcon(go, go.transform.GetSiblingIndex());

        CloseAllUI();

        TorroNia.UIMa.ShowUI(EUI.UIMainMe);
        TorroNia.Singleton<TIMMa>.I.ShowConversationUI(0);
    }
    #endregion


    #region 按钮绑定
    public void InitUI()
    {
        for (int i = 0; i < mBottom.Count; i++)
        {
            // A separate copy is taken in each pass because the loop variable i is shared by every
            // lambda. Without the copy, every listener would read i == mBottom.Count when it
            // fires.
            Button go = mBottom[i];
            mBottom[i].onClick.AddListener(()=> { OnClickBottom(go); });
        }

        if (mBtnMain != null)
        {
            mBtnMain.onClick.AddListener(() => { OnClickBtnMain(mBtnMain); });
        }
        if (mBtnMessage != null)
        {
            mBtnMessage.onClick.AddListener(() => { OnClickBtnMessage(mBtnMessage); });
        }
        if (mBtnDiscover != null)
        {
            mBtnDiscover.onClick.AddListener(() => { OnClickBtnDiscover(mBtnDiscover); });
        }
        if (mBtnMe != null)
        {
            mBtnMe.onClick.AddListener(() => { OnClickBtnMe(mBtnMe); });
        }
    }
    #endregion


    public override void NormalInit()
    {
        InitUI();
        // whiteIconSpr is filled before the first button's sprite is swapped, so index 0 stores
        // its unselected sprite and not the highlighted one.
        whiteIconSpr.Clear();
        for (int i = 0; i < mBottom.Count; i++)
        {
            Image eachImg = mBottom[i].GetComponent<Image>();
            whiteIconSpr.Add(eachImg.sprite);
        }
        mBottom[0].GetComponent<Image>().sprite = iconSpr[0];
        uiCol.Clear();
        uiCol.Add(EUI.UIMain);
        uiCol.Add(EUI.UIMainMessage);
        uiCol.Add(EUI.UIMainDiscover);
        uiCol.Add(EUI.UIMommentsPage);
        uiCol.Add(EUI.UIMainMe);
    }

    public void ShowTipsOff(string selectUserID)
    {
        goTipsOff.SetActive(true);
        // The panel is activated first, and then the selected user's id is passed to its UITipsOff
        // component.
        goTipsOff.GetComponent<UITipsOff>().selectUserID = selectUserID;
    }

    public GameObject ShowComment()
    {
        goComment.SetActive(true);
        // Returns the activated comment panel so the caller can fill it.
        return goComment;
    }

    public override void NormalRefresh()
    {
    }

    public override void NormalClose()
    {
         
    }

    public void ChangeIcon(Button go, int index)
    {
        for (int i = 0; i < mBottom.Count; i++)
        {
            // Only the other tabs have their UIAnimator reset, so the clicked tab keeps its
            // running animation.
            if(mBottom[i]!=go)
            {
                mBottom[i].GetComponent<UIAnimator>().ResetAnima();
            }
            // Every tab, the clicked one included, first gets its unselected sprite back, and then
            // the next line highlights only the clicked one.
            mBottom[i].GetComponent<Image>().sprite = whiteIconSpr[i];
        }
        go.GetComponent<Image>().sprite = iconSpr[index];
    }
    public void CloseAllUI()
    {
        for(int i=0;i<uiCol.Count;i++)
        {
            TorroNia.UIMa.DisplayUI(uiCol[i], false);
        }
    }
}
