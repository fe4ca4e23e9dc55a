/*
 * Shows the player's level, progress toward the next level and today's tasks. Each refresh
 * requests level, daily-task and user data, then immediately fills the avatar, level and progress
 * bar from the cached user. The replies arrive through events subscribed in NormalInit.
 * OnRefreshPlayerLevel overwrites the level, text and bar from the level data, and OnRefreshTask
 * lays out one row per task.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using Data;
using TorroNia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class UIMeLevel : BaseILUI
{
    #region Field

    #endregion

    #region U3D UI button Event

    /// <summary>
    /// UI 退出事件
    /// </summary>
    private void OnClickBtnBack(Button go)
    {
        UIClose();
    }

    #endregion

    #region UI 车内容

    [SerializeField] public Button mBtnBack;
    [SerializeField] public RawImage mHead;
    [SerializeField] public Text mLevel;
    [SerializeField] public Image mLevelFront;
    [SerializeField] public Text mScore;
    [SerializeField] public Image mScrollView;
    [SerializeField] public GameObject mContent;
    [SerializeField] public Text mNoticeList;

    //UI

    /// <summary>
    /// UI初始化
    /// </summary>
    public void InitUI()
    {
        //返回
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(delegate ()
            {
                this.OnClickBtnBack(mBtnBack);
            });
        }
    }

    #endregion

    public void Awake()
    {

    }

    public override void NormalInit()
    {
        InitUI();

        // Registered through eventc, so BaseUI removes them when the panel is destroyed.
        eventc.RegisterEvent(TaskMa.RefreshTaskArgs.EventId, OnRefreshTask);
        // The user-info handler only reads the cached user, so that reply changes nothing on
        // screen.
        eventc.RegisterEvent(PlayerMa.GetUserInfoArgs.EventId, OnRefreshPlayer);
        eventc.RegisterEvent(PlayerMa.GetUserLevelArgs.EventId, OnRefreshPlayerLevel);
    }

    public override void NormalRefresh()
    {
        Singleton<PlayerMa>.I.PostMyLevel();
        // The "everyday" argument asks for the daily task set; the rows are built in
        // OnRefreshTask.
        Singleton<TaskMa>.I.GetTaskInfo("everyday");
        Singleton<PlayerMa>.I.GetUserInfo(Singleton<PlayerMa>.I.userId, "");

        var userInfo = Singleton<PlayerMa>.I.user;
        // The avatar is downloaded only when the cached user has an image URL; the callback checks
        // mHead because it may run after the panel is gone.
        if (userInfo.headImg != "")
        {//头像不一样
            SingletonMono<Ma.HTTPMa>.I.DownloadTexture(userInfo.headImg, delegate (Texture texture)
            {
                if (mHead != null)
                {
                    mHead.texture = texture;
                }
            });
        }

        mLevel.text = "Lv. " + userInfo.levels;
        // Treats exp as out of 100: exp 40 gives a fill of 0.4 and the text 差60积分升级.
        mLevelFront.fillAmount = Convert.ToSingle(userInfo.exp) / 100.0f;
        mScore.text = "差" + (100 - Convert.ToInt32(userInfo.exp)).ToString() + "积分升级";
    }

    public override void NormalClose()
    {
    }

    #region 消息函数

    private void OnRefreshTask()
    {
        // Before the first task reply the list is null and no rows are built.
        if (Singleton<TaskMa>.I.taskList == null)
        {
            return;
        }

        TorroNia.UGUITool.RefreshChild(Singleton<TaskMa>.I.taskList.TaskList.Count, mContent.transform, OnRefreshRowIndex);
    }

    private void OnRefreshRowIndex(GameObject go, int index)
    {
        TaskMa ma = Singleton<TaskMa>.I;
        if (ma.taskList == null)
        {
            return;
        }

        List<TaskJson> jsons = ma.taskList.TaskList;

        // Children past the task count are hidden, so fewer tasks than before leaves no stale
        // rows.
        if (index >= jsons.Count)
        {
            go.gameObject.SetActive(false);
            return;
        }
        else
        {
            go.gameObject.SetActive(true);
        }

        go.GetComponent<UICTaskRow>().RefreshTask(jsons[index]);
    }

    private void OnRefreshPlayerLevel()
    {
        var levelJson = Singleton<PlayerMa>.I.userLevelJson;
        mLevel.text = "Lv. " + levelJson.now_level;
        float exp = Convert.ToSingle(levelJson.total_exp);
        float needexp = Convert.ToSingle(levelJson.needexp);
        mScore.text = "差" + (needexp).ToString() + "积分升级";

        // The bar is (total_exp − needexp) / total_exp: total 200 and needexp 50 give 0.75, and
        // the text shows 50.
        mLevelFront.fillAmount = (exp - needexp) / exp;
    }

    private void OnRefreshPlayer()
    {
        var userInfo = Singleton<PlayerMa>.I.user;
    }

    #endregion

}
