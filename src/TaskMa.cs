/*
 * Loads the task list and claims task rewards through HTTPMa, raising EventMa events when data
 * changes. GetTaskInfo remembers the task type, and ReceiveTaskInfo uses it for its request. Only
 * one claim can be pending at a time: receiveTaskRow holds the claimed row until the reply
 * arrives.
 */
using System;
using BestHTTP.JSON.LitJson;
using Data;
using UnityEngine;
using UnityEngine.UI;
//任务
public class TaskMa : Ma.BaseLogicMa<TaskMa> {
    TaskMa() {

    }
    string str = "";
    public TaskListJson taskList;
    public class RefreshTaskArgs : TorroNia.BaseEventArgs {
        public static readonly int EventId = typeof(RefreshTaskArgs).GetHashCode();
    }
    public class ReceiveTaskArgs : TorroNia.BaseEventArgs {
        public static readonly int EventId = typeof(ReceiveTaskArgs).GetHashCode();
    }
    /// <summary>
    /// Set by GetTaskInfo; until it is called, claims send an empty task_type.
    /// </summary>
    string taskType = string.Empty;
    //获取用户任务列表
    public void GetTaskInfo(string task_type = "everyday") {
        str = task_type;
        dic.Clear();
        dic.Add("task_type", task_type);
        taskType = task_type;
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("api/tasklist", dic, OnGetTaskInfo, BestHTTP.HTTPMethods.Post);
    }

    TaskJson receiveTaskRow;
    public void ReceiveTaskInfo(int task_id, TaskJson taskRow) {
        // A claim that is still pending blocks new claims and shows a popup instead.
        if (receiveTaskRow != null) {
            TorroNia.UIPopTool.ShowPop("网络延迟,请稍后");
            return;
        }
        dic.Clear();
        dic.Add("task_type", taskType);
        dic.Add("task_id", task_id.ToString());
        // The status sent depends on the task type: "everyday" sends "4", "grow" sends "3", and
        // any other type falls back to "4".
        string status = "4";
        if (taskType == "everyday") {
            status = "4";
        }
        if (taskType == "grow") {
            status = "3";
        }
        receiveTaskRow = taskRow;
        dic.Add("status", status);
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("api/getUserGoldExp", dic, OnReceiveTaskInfo, BestHTTP.HTTPMethods.Post);
    }
    private void OnReceiveTaskInfo(JsonData obj) {
        Debug.Log(obj.ToJson());
        JsonData mess = obj["message"];
        if (Convert.ToInt32(obj["status"].ToString()) == 1) {
            // On success the local row is marked "4" without reloading the list. The pending row
            // is then cleared in every case, so another claim can start.
            receiveTaskRow.status = "4";
        }
        receiveTaskRow = null;
        TorroNia.UIPopTool.ShowPop(mess.ToString());
        TorroNia.EventMa.Notify(ReceiveTaskArgs.EventId);
        TorroNia.EventMa.Notify(RefreshTaskArgs.EventId);

    }
    //获取回应
    private void OnGetTaskInfo(JsonData obj) {
        JsonData json = obj["result"];
        taskList = JsonUtility.FromJson<TaskListJson>(json.ToJson());
        TorroNia.EventMa.Notify(RefreshTaskArgs.EventId);
    }
}
