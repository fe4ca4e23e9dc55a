/*
 * Displays one task in a task list and acts on clicks. RefreshTask stores the TaskJson and sets
 * the title, progress, rewards, status label and background. OnClickRow uses the stored task
 * either to claim its reward or to open the screen where the task is done. RefreshTask must run
 * before the row is clicked, since the click handler reads curTask.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Data;
using BestHTTP.JSON;
using TorroNia;
using TorroNia.AutoQuote;

[AAutoQuote]
public class UICTaskRow : MonoBehaviour
{
    [SerializeField] public Text mGold;
    [SerializeField] public Text mTitle;
    [SerializeField] public Text mIntegral;
    [SerializeField] public Text mCount;

    [SerializeField] public Text mState;

    public Sprite none;
    public Sprite getTask;
    public Sprite alreadyTask;
    private TaskJson curTask;

    public void InitUI()
    {
    }

    private void Start()
    {
        InitUI();

        // The listener is attached only if this GameObject itself has a Button.
        Button btn = GetComponent<Button>();
        if (btn != null)
        {
            btn.onClick.AddListener(OnClickRow);
        }
    }

    /// <summary>
    /// 点击任务行
    /// </summary>
    private void OnClickRow()
    {
        Debug.Log(curTask.href_type);
        // Status "3" claims the reward through TaskMa. Status "2" navigates by href_type, where 5,
        // 6 and unlisted values do nothing. Other statuses ignore the click.
        if (curTask.status == "3")
        {
            //领取任务
            TaskMa.I.ReceiveTaskInfo(curTask.task_id, curTask);
        }
        else if (curTask.status == "2")
        {
            switch (curTask.href_type)
            {
                //去签到
                case 2:
                    UIMa.ShowUI(EUI.UISign);
                    break;
                case 3:
                    UIMa.ShowUI(EUI.UISeachFriend);
                    break;
                //去发惊奇
                case 4:
                    UIMa.ShowUI(EUI.UIPublish);
                    break;
                case 5:
                    break;
                case 6:
                    break;
            }
        }
    }

    public void RefreshTask(TaskJson task)
    {
        curTask = task;
        mTitle.text = task.task_name;
        // Progress shows as done/total, for example 2/5.
        mCount.text = task.finish_num + "/" + task.total_num;
        Image back = GetComponent<Image>();
        // Statuses 2, 3 and 4 set the label and background; any other status leaves the previous
        // ones in place.
        if (task.status == "2")
        {
            mState.text = "做任务";
            back.sprite = none;
        }

        if (task.status == "3")
        {
            mState.text = "可领取";
            back.sprite = getTask;
        }

        if (task.status == "4")
        {
            mState.text = "已完成";
            back.sprite = alreadyTask;
        }

        mGold.text = task.gold.ToString();
        mIntegral.text = task.exp.ToString();
    }

    private void OnBtnDoTask()
    {
    }
}
