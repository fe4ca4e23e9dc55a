/*
 * Adds an item to a list only when no existing element Equals it, checking the list with a linear
 * scan.
 */
using System.Collections.Generic;

namespace TorroNia
{
    public static class CollectionTool
    {
        public static void AddOnly<T>(List<T> list, T t)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Equals(t))
                {
                    return;
                }
            }
            list.Add(t);
        }
    }
}
