/*
 * Runs repeating timers from a single Update. Each LockState made by CreateLock counts frame time
 * while its isLock is true and calls its callback every time seconds. The file also holds two
 * small one-shot gates, OnceState and OnceBoolState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
  public class LockMa : SingletonMono<LockMa>
  {
    public List<LockState> lockList = new List<LockState>();

    /// <summary>
    /// A new lock starts with isLock false, so nothing is counted until the caller sets it.
    /// </summary>
    public LockState CreateLock(float time, Action<LockState> onComplete)
    {
      LockState lockState = new LockState();
      lockState.onTimeComplete += onComplete;
      lockState.time = time;
      lockList.Add(lockState);
      return lockState;
    }

    public void Update()
    {
      LockState state = null;
      for (int i = 0; i < lockList.Count; i++)
      {
        state = lockList[i];
        if (state.isLock)
        {
          state.counter += Time.deltaTime;
          if (state.counter >= state.time)
          {
            // Subtracting keeps the overshoot: with time 1 and 0.6 s frames, the counter goes 0.6,
            // then 1.2 and fires, leaving 0.2. It fires at most once per frame, and a time of 0
            // fires every frame.
            state.counter -= state.time;
            state.onTimeComplete?.Invoke(state);
          }
        }
      }
    }

    public class LockState
    {
      public bool isLock;
      public float counter;
      public float time;
      public Action<LockState> onTimeComplete;
    }

    ///<summary>
    ///当你只希望它执行一次的时候使用
    ///</summary>
    public class OnceState
    {
      public bool isLock;
      Action<object> actionMethod;
      public OnceState() { }

      public OnceState(Action<object> onComplete)
      {
        actionMethod = onComplete;
      }
      /// <summary>
      /// Runs the action on the first call only; Clear arms it again.
      /// </summary>
      public void Invoke(object o)
      {
        if (this.isLock)
        {
          return;
        }
        this.isLock = true;
        actionMethod?.Invoke(o);
      }

      public void Clear()
      {
        this.isLock = false;
      }
    }

    public class OnceBoolState
    {
      /// <summary>
      /// 是否允许打开
      /// </summary>
      public bool isActive;

      /// <summary>
      /// 是否已经打开过了,一次，一个循环周期，眨眼的功夫，都只能打开一次
      /// </summary>
      private bool once;

      /// <summary>
      /// True once after UnLock, then false until the next UnLock; Lock, or an isActive that was
      /// never set, keeps it false.
      /// </summary>
      public bool IsPass()
      {
        if (!isActive)
        {
          return false;
        }
        if (once)
        {
          return false;
        }
        once = true;
        return true;
      }

      /// <summary>
      /// 允许打开
      /// </summary>
      public void UnLock()
      {
        once = false;
        isActive = true;
      }

      /// <summary>
      /// 禁止打开
      /// </summary>
      public void Lock()
      {
        once = true;
        isActive = false;
      }
    }
  }
}
