/*
 * Base for singleton managers: each gets a dic field to reuse across its requests, while GetDic
 * returns a new, empty dictionary for callers that need their own.
 */
using System.Collections.Generic;
using TorroNia;
using UnityEngine;
using UnityEngine.Events;

namespace Ma
{
    public abstract class BaseLogicMa<T> : Singleton<T> where T : class
    {
        public Dictionary<string, string> dic = new Dictionary<string, string>();

        public static Dictionary<string, string> GetDic()
        {
            return new Dictionary<string, string>();
        }

        public void Clear()
        {
            dic.Clear();
        }
    }
}
