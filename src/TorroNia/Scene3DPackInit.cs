/*
 * Waits each frame until every listed Scene3DPack reports isInit, then sends one
 * Scene3DPackInitArgs event carrying the active scene's name through EventMa.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;


namespace TorroNia
{
    /// <summary>
    /// EventId comes from the type's hash code, so it is the same for every sender and listener
    /// within a run.
    /// </summary>
    public class Scene3DPackInitArgs : BaseEventArgs
    {
        /// <summary>
        /// 协议事件ID
        /// </summary>
        public static readonly int EventId = typeof(Scene3DPackInitArgs).GetHashCode();
        /// <summary>
        /// 场景名字
        /// </summary>
        public string sceneName;



    }


    public class Scene3DPackInit : MonoBehaviour
    {
        public List<Scene3DPack> packList = new List<Scene3DPack>();

        private bool isSendEvent = false;

        public void Update()
        {
            if (isSendEvent == false)
            {
                for (var i = 0; i < packList.Count; i++)
                {
                    if (packList[i].isInit == false)
                    {
                        return;
                    }
                }
                // Set before notifying so the event is sent only once; an empty packList sends it
                // on the first Update.
                isSendEvent = true;
                Scene scene = SceneManager.GetActiveScene();
                var args = new Scene3DPackInitArgs();
                args.sceneName = scene.name;
                EventMa.Notify(Scene3DPackInitArgs.EventId, args);
            }
        }

    }
}
