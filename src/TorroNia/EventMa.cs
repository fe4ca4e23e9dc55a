/*
 * Routes integer event ids to handlers. Register merges each handler into one multicast delegate
 * per id. Notify passes its arguments to every handler in that delegate through DynamicInvoke, so
 * each handler's parameters must fit the arguments sent, and Unregister removes a handler again. A
 * handler whose target reports itself as "null" is dropped during the next Notify.
 */
using System;

using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
  /// <summary>
  /// 这个类当初是为了GameScrip和UI交互而设计的
  /// </summary>
  public sealed class EventMa
  {
    /// <summary>
    /// One combined delegate per id; after its last handler is removed an entry can hold null, and
    /// it stays in the map.
    /// </summary>
    private static Dictionary<Int32, System.Delegate> eventMap = new Dictionary<Int32, System.Delegate>();
    private EventMa()
    {
    }

    public static void Register(Int32 id, Action eventHandle)
    {
      Register(id, eventHandle as System.Delegate);
    }
    public static void Register<T>(Int32 id, Action<T> eventHandle)
    {
      Register(id, eventHandle as System.Delegate);
    }
    public static void Register<T, T2>(Int32 id, Action<T, T2> eventHandle)
    {
      Register(id, eventHandle as System.Delegate);
    }
    public static void Register<T, T2, T3>(Int32 id, Action<T, T2, T3> eventHandle)
    {
      Register(id, eventHandle as System.Delegate);
    }

    public static void Register<T, T2, T3, T4>(Int32 id, Action<T, T2, T3, T4> eventHandle)
    {
      Register(id, eventHandle as System.Delegate);
    }

    /// <summary>
    /// 事件注册
    /// </summary>
    /// <param name="id"> ID </param>
    /// <param name="eventHandle"> 事件 </param>
    public static void Register(Int32 id, System.Delegate eventHandle)
    {
      // The first handler for an id is stored as it is.
      if (!eventMap.ContainsKey(id))
      {
        eventMap[id] = eventHandle;
        return;
      }
      // Delegate.Combine throws when the new handler's type differs from the stored one, for
      // example an Action<int> after an Action; that handler is then logged and not added.
      try
      {
        eventMap[id] = Delegate.Combine(eventMap[id], eventHandle);
      }
      catch
      {
        Debug.LogError("AddEvent == null, id is " + id);
      }
    }


    /// <summary>
    /// Notify(id) calls this with an empty array, which only parameterless handlers accept.
    /// </summary>
    private static void NotifyMain(Int32 id, params System.Object[] args)
    {
      if (eventMap.ContainsKey(id))
      {
        var eventHandle = eventMap[id];
        if (eventHandle == null)
        {
          return;
        }
        // The invocation list is a copy, so the removals below do not disturb the loop.
        var gateList = eventHandle.GetInvocationList();
        int size = gateList.Length;
        for (int i = 0; i < size; i++)
        {
          // Target.ToString is "null" for destroyed Unity objects; such handlers are removed while
          // iterating the snapshot. Static handlers have no Target and are kept.
          if (gateList[i].Target?.ToString() == "null")
          {
            eventMap[id] = eventHandle = Delegate.Remove(eventHandle, gateList[i]);
            Debug.LogWarning("gateList[i].Target == null, id is " + id);
            continue;
          }
          // DynamicInvoke throws when the argument count or types do not fit, and the exception
          // also skips every handler after it.
          gateList[i].DynamicInvoke(args);
        }
      }
    }

    public static void Notify(Int32 id)
    {
      NotifyMain(id);
    }

    public static void Notify<T>(Int32 id, T arg1)
    {
      NotifyMain(id, arg1);
    }

    public static void Notify<T, U>(Int32 id, T arg1, U arg2)
    {
      NotifyMain(id, arg1, arg2);
    }

    public static void Notify<T, U, V>(Int32 id, T arg1, U arg2, V arg3)
    {
      NotifyMain(id, arg1, arg2, arg3);
    }

    public static void Notify<T, U, V, W>(Int32 id, T arg1, U arg2, V arg3, W arg4)
    {
      NotifyMain(id, arg1, arg2, arg3, arg4);
    }

    /// <summary>
    /// An unknown id does nothing, and removing a handler that is not registered leaves the entry
    /// unchanged.
    /// </summary>
    public static void UnregisterMain(Int32 id, System.Delegate eventHandle)
    {
      System.Delegate holer = null;
      if (eventMap.TryGetValue(id, out holer))
      {
        eventMap[id] = Delegate.Remove(holer, eventHandle);
      }
    }

    public static void Unregister(Int32 id, Action eventHandle)
    {
      UnregisterMain(id, eventHandle);
    }
    public static void Unregister<T>(Int32 id, Action<T> eventHandle)
    {
      UnregisterMain(id, eventHandle);
    }
    public static void Unregister<T, U>(Int32 id, Action<T, U> eventHandle)
    {
      UnregisterMain(id, eventHandle);
    }
    public static void Unregister<T, U, V>(Int32 id, Action<T, U, V> eventHandle)
    {
      UnregisterMain(id, eventHandle);
    }
    public static void Unregister<T, U, V, W>(Int32 id, Action<T, U, V, W> eventHandle)
    {
      UnregisterMain(id, eventHandle);
    }
    public void Clear()
    {
      eventMap.Clear();
    }
  }
}
