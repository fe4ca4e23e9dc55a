/*
 * Keeps named cooldown locks on one persistent GameObject created on first access. Each lock's
 * time grows in FixedUpdate while it is at most counter. IsLock reports true while the lock is
 * still counting. Once time has passed counter, IsLock resets time to zero and reports false, so
 * the count starts over.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    public class TimeoutMa : MonoBehaviour
    {
        public class TimeOutInfo
        {
            public double time = 0d;
            /// <summary>
            /// With the default counter of 0.5 a name unlocks about once every half second: a first
            /// IsLock returns false, and later calls return true until FixedUpdate has pushed time
            /// past 0.5.
            /// </summary>
            public double counter = 0.5d;
        }
        private static TimeoutMa i;
        public static TimeoutMa I
        {
            get
            {
                // The instance is created lazily and kept across scene loads.
                if(null == i)
                {
                    i = new GameObject("TimeoutMa").AddComponent<TimeoutMa>();
                    DontDestroyOnLoad(i);
                }
                return i;
            }
        }

        public Dictionary<string, TimeOutInfo> lockDic = new Dictionary<string, TimeOutInfo>();
        public void SetLockInfo(string name,TimeOutInfo info)
        {
            // Any existing info for the name is replaced, so its timing restarts from the new
            // object's values.
            if (lockDic.ContainsKey(name))
            {
                lockDic[name] = info;
            }
            else
            {
                lockDic.Add(name, info);
            }
        }
        public bool IsLock(string name)
        {
            if (lockDic.ContainsKey(name))
            {
                TimeOutInfo info = lockDic[name];
                if(info.time <= info.counter)
                {
                    return true;
                }
                else
                {
                    info.time = 0;
                    return false;
                }
            }
            else
            {
                // An unknown name is registered with default timing and is not locked on this
                // first call.
                lockDic.Add(name, new TimeOutInfo());
                return false;
            }
        }
        public void FixedUpdate()
        {
            if (lockDic.Count == 0) { return; }
            foreach(var v in lockDic)
            {
                if(v.Value.time <= v.Value.counter)
                {
                    // Time.deltaTime inside FixedUpdate gives the fixed step; once time passes
                    // counter it stops growing until IsLock resets it.
                    v.Value.time += Time.deltaTime;
                }
            }
        }
    }
}
