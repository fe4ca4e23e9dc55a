/*
 * Switches scenes through a coroutine run on CoroutineTool and reports progress as EventMa events.
 * It sends a start event with the scene name, an event carrying the AsyncOperation while loading,
 * and an end event once the scene is loaded. Asking for the scene that is already active skips
 * loading and sends the end event at once.
 */
using System.Collections;
using TorroNia;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TorroNia
{
    public sealed class SceneMa : Singleton<SceneMa>
    {
        private SceneMa()
        {

        }
        /// <summary>
        ///  开始切换场景
        /// </summary>
        public void LoadScene(string scene)
        {
            CoroutineTool.I.StartCoroutine(IELoadScene(scene));
        }
        private IEnumerator IELoadScene(string scene)
        {
            Scene active = SceneManager.GetActiveScene();
            
            EventMa.Notify(StartLoadSceneArgs.EventId, scene);
            // An exact, case-sensitive match with the active scene's name skips loading, and in
            // that case no CurrentLoadEndSceneArgs event is sent.
            if (active.name.Equals(scene))
            {
                //加载完成事件通知
                EndLoadEndSceneArgs a = new EndLoadEndSceneArgs();
                a.scene = scene;
                EventMa.Notify(EndLoadEndSceneArgs.EventId, a);
            }
            else
            {
                // The scene loads in Single mode, replacing every open scene; with
                // allowSceneActivation true it activates as soon as it is loaded.
                AsyncOperation async = SceneManager.LoadSceneAsync(scene);
                async.allowSceneActivation = true;
                // A loading bar (UILoad) follows the load through this operation.
                EventMa.Notify(CurrentLoadEndSceneArgs.EventId, new CurrentLoadEndSceneArgs() { async = async });
                yield return async;
                //加载完成事件通知
                EndLoadEndSceneArgs a = new EndLoadEndSceneArgs();
                a.scene = scene;
                EventMa.Notify(EndLoadEndSceneArgs.EventId, a);
            }
        }
      
        /// <summary>
        ///  根据场景名判断场景当前是否加载
        /// </summary>
        public static bool HasScene(string levelName)
        {
            // Every loaded scene is checked, not only the active one, so additively loaded scenes
            // count.
            for(int i = 0; i < SceneManager.sceneCount; i++)
            {
                if(SceneManager.GetSceneAt(i).name == levelName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
