/*
 * Base for plain singleton managers: Init only marks isInit, and Release does nothing.
 */
using UnityEngine;

namespace TorroNia
{
  public abstract class Ma<T> : Singleton<T>, IMa where T : class
  {
    protected bool isInit;
    public bool IsInit => isInit;


    public virtual void Release()
    {

    }

    public virtual void Init()
    {
      isInit = true;
    }

  }
}
