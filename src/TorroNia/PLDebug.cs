/*
 * Static logging hub. Log, LogError and LogWarning pass straight to Unity's Debug. If isOpen is
 * true when Init runs, Init hooks Application.logMessageReceived. After that, every error or
 * exception goes to SendError, which drops repeats and posts a JSON report to url. The record
 * flags also let messages of the chosen types be copied into mLogList. BeginTimer and EndTimer
 * measure real time between two points and are compiled only when PL_Debug or UNITY_EDITOR is
 * defined.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using UObject = UnityEngine.Object;
namespace TorroNia
{
	public static class PLDebug
    {
        /// <summary>
        /// Each flag picks one log type to add to mLogList as message text followed directly by the
        /// stack trace.
        /// </summary>
        public static bool recordLog = false;
        public static bool recordError = false;
        public static bool recordWarning = false;
        public static List<string> mLogList = new List<string>();

        public static bool isOpen = false;
        /// <summary>
        /// Holds the total length of condition plus stack trace for each error already reported. A
        /// later error with the same total length counts as a repeat, for example a 20-character
        /// message with an 80-character trace and any other pair totalling 100.
        /// </summary>
        static List<int> errorRepetion = new List<int>();//报错汇报，不要重复的

        static bool isInit = false;
        static void Init()
        {
            // Works only once and only if isOpen is already set. Removing the handler before
            // adding it keeps a single subscription.
            if (!isOpen)
            {
                return;
            }

            if (isInit)
            {
                return;
            }
            isInit = true;
            // Turns on SendError; nothing else in this class sets it.
            mIsSendServer = true;
            errorRepetion.Clear();
            Application.logMessageReceived -= OnLogError;
            Application.logMessageReceived += OnLogError;
        }

        /// <summary>
        /// Runs after the first scene loads; with isOpen set by then, the log hook goes on.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        static void HookDebug()
        {
            Init();
        }

        public static void Log(object s)
        {
            Debug.Log(s);
        }

        public static void LogError(object s)
        {
            Debug.LogError(s);
        }

        public static void LogWarning(object s)
        {
            Debug.LogWarning(s);
        }

        static bool mIsSendServer = false;

        /// <summary>
        /// Posts an error report only when mIsSendServer is set (Init sets it); with no Unity stack
        /// trace it builds one from the current managed call stack.
        /// </summary>
        public static void SendError(string condition, string stackTrace)
        {
            if (mIsSendServer == false)
            { return; }

            if (string.IsNullOrEmpty(stackTrace))
            {
                StringBuilder sBuilder = new StringBuilder();
                // Frame 0 is SendError itself, so the built trace starts from here.
                var stack = new StackTrace().GetFrames();
                for (int i = 0; i < stack.Length; i++)
                {
                    var method = stack[i].GetMethod();
                    sBuilder.AppendLine(string.Format("[CALL STACK][{0}]: {1}.{2}", i, method.DeclaringType.FullName, method.Name));
                }
                stackTrace = sBuilder.ToString();
            }
            var size = (condition + stackTrace).Length;
            foreach (var item in errorRepetion)
            {
                if (item == size)
                {
                    return;//重复错误因为热更新可能导致的这里会收到很多废弃的报错内容
                }
            }
            DebugDataEx debugData = new DebugDataEx();
            debugData.stackTrace = stackTrace;
            debugData.context = condition;
            debugData.devices = SystemInfo.deviceName;

            // The length is recorded before the post, so an error is not sent again even when url
            // is empty or the request fails.
            errorRepetion.Add(size);
            SendHttp(JsonUtility.ToJson(debugData));
        }
        static void SendHttp(string json)
        {
            if (string.IsNullOrEmpty(url))
                return;

            UnityWebRequest _request = new UnityWebRequest(url, "POST");
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            _request.uploadHandler = new UploadHandlerRaw(bytes);
            _request.downloadHandler = new DownloadHandlerBuffer();
            _request.SetRequestHeader("Content-Type", "application/json");
            // The request is sent without waiting, and its response is not read.
            _request.SendWebRequest();
        }

        public static void OnLogError(string condition, string stackTrace, LogType type)
        {
            // An exception counts as an error.
            if (type == LogType.Error || type == LogType.Exception)
            {
                SendError(condition, stackTrace);
            }
            if (recordLog && type == LogType.Log)
            {
                mLogList.Add(condition + stackTrace);
            }
            if (recordError && (type == LogType.Error || type == LogType.Exception))
            {
                mLogList.Add(condition + stackTrace);
            }
            if (recordWarning && type == LogType.Warning)
            {
                mLogList.Add(condition + stackTrace);
            }
        }

        [Conditional("PL_Debug"), Conditional("UNITY_EDITOR")]
		public static void BeginSample(string s)
		{
			if (Profiler.enabled)
			{
			}
		}
		[Conditional("PL_Debug"), Conditional("UNITY_EDITOR")]
		public static void EndSample()
		{
			if (Profiler.enabled)
			{
			}
		}
        /// <summary>
        /// One shared slot, so a nested BeginTimer overwrites the outer start time and label.
        /// </summary>
        static float mTimer;
        static string mTimerStr;
        [Conditional("PL_Debug"), Conditional("UNITY_EDITOR")]
		public static void BeginTimer(string s)
		{
            mTimerStr = s;
            mTimer = Time.realtimeSinceStartup;
		}
		[Conditional("PL_Debug"), Conditional("UNITY_EDITOR")]
		public static void EndTimer()
		{
			// realtimeSinceStartup ignores Time.timeScale, so the reported time is wall-clock
			// seconds.
			Log(mTimerStr + "消耗时间: " + (Time.realtimeSinceStartup - mTimer));
		}
		/// <summary>
		/// Destination of error reports; null or empty turns off posting.
		/// </summary>
		public static string url;
	}
}
