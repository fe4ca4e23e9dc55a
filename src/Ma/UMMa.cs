/*
 * Forwards analytics calls to a named Android Java class through AndroidSDKHelper.FuncStaticCall.
 */
using BestHTTP.JSON.LitJson;
using TorroNia;
using UnityEngine;

namespace Ma
{
    public class UMMa : Singleton<UMMa>
    {
        string umClass = "com.unity3d.player.um.UmTool";
        private UMMa()
        {

        }
        /// <summary>
        /// 初始友盟
        /// </summary>
        public void InitUM()
        {
            Debug.Log("初始友盟");
            if (Application.platform == RuntimePlatform.Android)
            {
                // Called only on Android; on other platforms InitUM just logs.
                AndroidSDKHelper.FuncStaticCall(umClass, "InitUM");
            }
        }

        /// <summary>
        /// um事件统计
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        public void OnUMEvent(string id, string value)
        {
            // Passes the event id and value with no platform check.
            AndroidSDKHelper.FuncStaticCall(umClass, "OnUMEvent", id, value);
        }
    }
}
