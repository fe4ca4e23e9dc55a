/*
 * Task center with two tabs, daily and growth. A tab click sets taskType, asks TaskMa for that
 * kind of task and slides the underline under the clicked button. When TaskMa raises
 * RefreshTaskArgs, the list is redrawn from TaskMa.taskList with one row per task.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TorroNia;
using Data;
using DG.Tweening;

[TorroNia.AutoQuote.AAutoQuote]
public class UITaskCenter : BaseILUI {

    [SerializeField]
    public Button mBtnBack;//返回键
    [SerializeField]
    public Button mBtnEveryday;
    [SerializeField]
    public Button mBtnGrowthTask;

    [SerializeField]
    public Image mBottomIndex;

    [SerializeField]
    public GameObject mContent;

    public Color colorA;
    public Color colorB;

    /// <summary>
    /// 0 means daily and any other value means growth; see GetTask.
    /// </summary>
    private int taskType;//切换类型，每日、成长

    void OnClickBtnBack(Button go)
    {
        UIClose();
    }
    void OnClickBtnEveryday(Button go)
    {
        taskType = 0;
        Singleton<TaskMa>.I.GetTaskInfo(GetTask());
        RectTransform rt = go.transform as RectTransform;
        // The underline moves only horizontally, to the button's anchored x, keeping its own y,
        // over 0.5 seconds.
        mBottomIndex.rectTransform.DOAnchorPos(new Vector2(rt.anchoredPosition.x, mBottomIndex.rectTransform.anchoredPosition.y), 0.5f).SetEase(Ease.InBack);
    }
    void OnClickBtnGrowthTask(Button go)
    {
        taskType = 1;
        Singleton<TaskMa>.I.GetTaskInfo(GetTask());
        RectTransform rt = go.transform as RectTransform;
        mBottomIndex.rectTransform.DOAnchorPos(new Vector2(rt.anchoredPosition.x, mBottomIndex.rectTransform.anchoredPosition.y), 0.5f).SetEase(Ease.InBack);
    }
    public void InitUI()
    {
        if( mBtnBack != null ) 
        {
            mBtnBack.onClick.AddListener( ()=>{ OnClickBtnBack(mBtnBack); } );
        }
        if (mBtnEveryday != null)
        {
            mBtnEveryday.onClick.AddListener( ()=>{ OnClickBtnEveryday(mBtnEveryday); } );
        }
        if (mBtnGrowthTask != null)
        {
            mBtnGrowthTask.onClick.AddListener( ()=>{ OnClickBtnGrowthTask(mBtnGrowthTask); } );
        }
    }

    private UITaskCenter()
    {

    }

    // Init 会在窗口构造完 GameObject 但 OnUIRefresh 执行前调用
    public override void NormalInit()
    {
        InitUI();
        EventMa.Register(TaskMa.RefreshTaskArgs.EventId, OnRefreshTask);
    }

    // 每次OnUIRefresh调用
    public override void NormalRefresh()
    {
        // Requests the current tab, then draws whatever list TaskMa already holds; the
        // RefreshTaskArgs listener redraws when new data is announced.
        Singleton<TaskMa>.I.GetTaskInfo(GetTask());

        TaskListJson taskList = Singleton<TaskMa>.I.taskList;
        if (taskList != null)
        {
            UGUITool.RefreshChild(taskList.TaskList.Count, mContent.transform, OnRefreshTaskList);
        }
    }

    // 接收到关闭消息后，调用 Close
    public override void NormalClose()
    {
    }
    private void OnRefreshTask()
    {
        UGUITool.RefreshChild(Singleton<TaskMa>.I.taskList.TaskList.Count, mContent.transform, OnRefreshTaskList);
    }
    private void OnRefreshTaskList(GameObject go, int index)
    {
        TaskListJson taskList = Singleton<TaskMa>.I.taskList;
        if (taskList == null) return;
        // Rows past the task count are hidden instead of filled.
        if (index < taskList.TaskList.Count)
        {
            go.GetComponent<UICTaskRow>().RefreshTask(taskList.TaskList[index]);
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Maps taskType to the value passed to TaskMa.GetTaskInfo: 0 gives "everyday" and any other
    /// number gives "grow".
    /// </summary>
    public string GetTask()
    {
        if (taskType == 0)
        {
            return "everyday";
        }
        else
        {
            return "grow";
        }
    }
}
