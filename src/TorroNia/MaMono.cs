/*
 * Base for MonoBehaviour singleton managers. Awake marks the manager initialised and records the
 * active scene in TorroNiaInfo.InitScene, which each manager's Awake overwrites. When the class
 * carries DesignateSceneInit naming another scene, the manager removes itself: the whole
 * GameObject at once if deleteGO is set, otherwise only this component at the end of the frame.
 */
using UnityEngine;

using System.Reflection;
namespace TorroNia
{
  public abstract class MaMono<T> : SingletonMono<T>, IMa where T : class
  {
    protected bool isInit;
    public bool IsInit => isInit;

    public virtual void Release()
    {
    }

    public virtual void Init()
    {
    }

    protected virtual void Awake()
    {
      base.Awake();
      isInit = true;
      TorroNiaInfo.InitScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
      var attrs = this.GetType().GetCustomAttributes(typeof(DesignateSceneInit), true);
      if (attrs.Length > 0)
      {
        var att = attrs[0] as DesignateSceneInit;
        if (TorroNiaInfo.InitScene != att.sceneName && !string.IsNullOrEmpty(TorroNiaInfo.InitScene))
        {
          if (att.deleteGO)
          {
            GameObject.DestroyImmediate(this.gameObject);
          }
          else
          {
            GameObject.Destroy(this);
          }

          Debug.Log($"我只能在{att.sceneName}初始化,程序初始化第一个场景: {TorroNiaInfo.InitScene}");
        }
      }
    }
    protected override void OnDestroy()
    {
      base.OnDestroy();
    }
  }

}
