/*
 * Keeps a per-instance record of every handler passed to EventMa.Register, so that one
 * UnRegisterEvent call can hand each one back to EventMa.UnregisterMain. All RegisterEvent
 * overloads funnel into RegisterEventMain and differ only in the delegate type they accept.
 */
using System;
using System.Collections.Generic;

namespace TorroNia
{
    public class EventData
    {
        public int id;
        public Delegate handler;
    }

    public class EventControl
    {
        List<EventData> eventDataList = new List<EventData>();

        public void RegisterEvent(int id, Action eventHandle)
        {
            RegisterEventMain(id, eventHandle);
        }

        public void RegisterEvent<T>(int id, Action<T> eventHandle)
        {
            RegisterEventMain(id, eventHandle);
        }

        public void RegisterEvent<T, T2>(int id, Action<T, T2> eventHandle)
        {
            RegisterEventMain(id, eventHandle);
        }

        public void RegisterEvent<T, T2, T3>(int id, Action<T, T2, T3> eventHandle)
        {
            RegisterEventMain(id, eventHandle);
        }

        public void RegisterEvent<T, T2, T3, T4>(int id, Action<T, T2, T3, T4> eventHandle)
        {
            RegisterEventMain(id, eventHandle);
        }


        protected void RegisterEventMain(int id, Delegate  handler)
        {
            // Each call appends an entry, so registering the same handler twice records it twice
            // and unregisters it twice.
            eventDataList.Add(new EventData() { id = id, handler = handler });
            EventMa.Register(id, handler);
        }

        public void UnRegisterEvent()
        {
            if (eventDataList.Count > 0)
            {
                foreach (var item in eventDataList)
                {
                    // Null handlers are recorded but skipped here; the list is then cleared, so a
                    // second call does nothing.
                    if (item.handler!=null)
                    {
                        EventMa.UnregisterMain(item.id, item.handler);
                    }
                }
                eventDataList.Clear();
            }
        }
    }
}
