/*
 * Keeps components in a plain list and looks them up by type.
 */
using System.Collections.Generic;
using UnityEngine;
namespace TorroNia.ECS {
    public class UComponentCol
    {
        public List<UBaseComponent> bcs = new List<UBaseComponent>();

        /// <summary>
        /// A linear scan in add order, where the first element that is T or derives from it wins;
        /// null comes back when none matches.
        /// </summary>
        public T GetCom<T>() where T : UBaseComponent
        {
            for (int i = 0; i < bcs.Count; i++)
            {
                if (bcs[i] is T)
                {
                    return bcs[i] as T;
                }
            }
            return null;
        }

        public void AddCom (UBaseComponent c)
        {
            bcs.Add(c);
        }
    }
}
