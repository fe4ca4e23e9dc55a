/*
 * Runs the messages page and its three sub-tabs (messages, recommendations, friends), with one
 * panel per sub-tab and a blue slider under the selected label. Each sub-tab click first does its
 * own fixed side effects (conversation display mode, wait circle or message panel reset). Only
 * when the selection changes does it move the slider, reset the labels and panels through
 * ResetFontPanel, enlarge the chosen label and show the chosen panel. mSelect records the current
 * sub-tab.
 */
using DG.Tweening;
using TorroNia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
public class UIMainMessage : BaseILUI
{
    #region Inspector 序列化

    [SerializeField] public Button mBtnMessage;
    [SerializeField] public Button mBtnRecommend;
    [SerializeField] public Button mBtnFriend;
    [SerializeField] public Button mBtnCamera;
    [SerializeField] public Button mBtnNearby;
    private int fontSize1 = 30;
    private int fontSize2 = 35;
    /// <summary>
    /// Starts as Message in NormalInit. Clicking the tab that is already selected leaves the panels
    /// and slider unchanged.
    /// </summary>
    private Select mSelect;
    private enum Select
    {
        Message,
        Recommend,
        Friend,
    }
    public Transform blueSlider;
    public GameObject plMessage;
    public GameObject plRecommend;
    public GameObject plFriend;
    #endregion
    #region 按钮回调 
    private void OnClickBtnMessage(Button go)
    {
        // The message panel reset and ShowConversationUI(1) run on every click, including when
        // messages are already selected.
        plMessage.GetComponent<UICMessagePL>().ResetMessagePL();
        TorroNia.Singleton<TIMMa>.I.ShowConversationUI(1);
        if (mSelect != Select.Message)
        {
            mSelect = Select.Message;


            // The target is the clicked button's world x with the slider's current world y, so the
            // slider only moves sideways over 0.5 seconds.
            Vector3 selectVector3 = new Vector3(go.transform.position.x, blueSlider.position.y);
            blueSlider.DOMove(selectVector3, 0.5f);
            ResetFontPanel();
            go.GetComponentInChildren<Text>().fontSize = fontSize2;
            plMessage.SetActive(true);
        }
    }

    private void OnClickBtnRecommend(Button go)
    {
        TorroNia.Singleton<TIMMa>.I.ShowConversationUI(0);
        // The wait circle opens on each click, whether or not this sub-tab is already selected.
        TorroNia.UIMa.ShowUI(EUI.UIWaitCircle);
        if (mSelect != Select.Recommend)
        {
            mSelect = Select.Recommend;


            Vector3 selectVector3 = new Vector3(go.transform.position.x, blueSlider.position.y);
            blueSlider.DOMove(selectVector3, 0.5f);
            ResetFontPanel();
            go.GetComponentInChildren<Text>().fontSize = fontSize2;
            plRecommend.SetActive(true);
        }
    }

    private void OnClickBtnFriend(Button go)
    {
        TorroNia.UIMa.ShowUI(EUI.UIWaitCircle);
        TorroNia.Singleton<TIMMa>.I.ShowConversationUI(0);
        if (mSelect != Select.Friend)
        {
            mSelect = Select.Friend;


            Vector3 selectVector3 = new Vector3(go.transform.position.x, blueSlider.position.y);
            blueSlider.DOMove(selectVector3, 0.5f);
            ResetFontPanel();
            go.GetComponentInChildren<Text>().fontSize = fontSize2;
            plFriend.SetActive(true);
        }
    }

    private void OnClickBtnCamera(Button go)
    {
        TorroNia.Singleton<TIMMa>.I.ShowConversationUI(0);
        TorroNia.UIMa.ShowUI(EUI.UIScanCode);
    }
    
    private void OnClickBtnNearby(Button go)
    {
    }

    #endregion
    #region 按钮绑定
    public void InitUI()
    {
        if (mBtnMessage != null)
        {
            mBtnMessage.onClick.AddListener(() => { OnClickBtnMessage(mBtnMessage); });
        }
        if (mBtnRecommend != null)
        {
            mBtnRecommend.onClick.AddListener(() =>{ OnClickBtnRecommend(mBtnRecommend); });
        }
        if (mBtnFriend != null)
        {
            mBtnFriend.onClick.AddListener(() => { OnClickBtnFriend(mBtnFriend); });
        }
        if (mBtnCamera != null)
        {
            mBtnCamera.onClick.AddListener(() => { OnClickBtnCamera(mBtnCamera); });
        }
        if (mBtnNearby != null)
        {
            mBtnNearby.onClick.AddListener(() => { OnClickBtnNearby(mBtnNearby); });
        }
    }
        #endregion


    public override void NormalInit()
    {
        InitUI();
        // Because mSelect starts as Message, the first refresh with no argument does not activate
        // plMessage or move the slider. It only resets the message panel and sets the conversation
        // mode.
        mSelect = Select.Message;
        isBackAutoRefresh = false;
    }

    public override void NormalRefresh()
    {
        if (arg == null)
        {
            OnClickBtnMessage(mBtnMessage);
        }
        else
        {
            // When the argument is not null, it must be a bool, or the cast throws.
            bool isBackPublish = (bool)arg;
        }
    }

    public override void NormalClose()
    {

    }

    public override void NormalUpdate()
    {
    }

    /// <summary>
    /// All three labels go back to fontSize1 and all three panels are hidden. The caller then
    /// enlarges and shows only the one that was selected.
    /// </summary>
    private void ResetFontPanel()
    {
        mBtnFriend.GetComponentInChildren<Text>().fontSize = fontSize1;
        mBtnMessage.GetComponentInChildren<Text>().fontSize = fontSize1;
        mBtnRecommend.GetComponentInChildren<Text>().fontSize = fontSize1;
        plFriend.SetActive(false);
        plMessage.SetActive(false);
        plRecommend.SetActive(false);
    }

}
