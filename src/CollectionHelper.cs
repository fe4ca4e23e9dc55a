/*
 * Static helpers that sort, search and project plain arrays through caller-supplied delegates. The
 * sorts reorder the passed array in place and return nothing. Find and FindAll scan in index
 * order. Select builds a new array of the same length. None of them check for a null array, so a
 * null array throws as soon as Length is read or the foreach starts.
 */
using System.Collections.Generic;

public static class CollectionHelper
{
    // 从数据中选取用于比较的值
    public delegate TKey SelectHandler<TSource, TKey>(TSource source);

    // 排序必须符合 c# ---> 偏序关系，自反性，对称性，传递性
    // 升序排序，结果不是从大到小
    public static void OrderBy<T, TKey>(T[] array, SelectHandler<T, TKey> handler) where TKey : System.IComparable<TKey>
    {
        // Exchange sort that takes O(n²) comparisons and is not stable. Empty and one-element
        // arrays skip the loop entirely, because Length - 1 is not positive. Example with keys
        // [3,1,2]: i=0 swaps 3 and 1 to give [1,3,2], then i=1 swaps 3 and 2 to give [1,2,3].
        for (int i = 0; i < array.Length - 1; i++)
        {
            // After the inner pass for i ends, slot i holds the smallest key among positions i and
            // beyond.
            for (int j = i + 1; j < array.Length; j++)
            {
                //比大小并交换数值
                if (handler(array[i]).CompareTo(handler(array[j])) > 0)
                {
                    // The swap happens as soon as a later key is smaller, so the element at i may
                    // change several times within one inner pass.
                    T tmp = array[i];
                    array[i] = array[j];
                    array[j] = tmp;
                }
            }
        }
    }

    /// <summary>
    /// 数值降序
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TKey"></typeparam>
    /// <param name="array"></param>
    /// <param name="handler"></param>
    public static void OrderByDescending<T, TKey>(T[] array, SelectHandler<T, TKey> handler) where TKey : System.IComparable
    {
        // Same exchange sort with the comparison reversed: a swap happens when the key at i is
        // smaller, so the largest keys end up first.
        for (int i = 0; i < array.Length - 1; i++)
        {
            for (int j = i + 1; j < array.Length; j++)
            {
                //比大小并交换数值
                if (handler(array[i]).CompareTo(handler(array[j])) < 0)
                {
                    T tmp = array[i];
                    array[i] = array[j];
                    array[j] = tmp;
                }
            }
        }
    }


    /// <summary>
    /// Predicate used by Find and FindAll; it returns true for the items to keep.
    /// </summary>
    public delegate bool FindHandler<T>(T item);
     
    /// <summary>
    /// 找到符合条件的数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    /// <param name="handler"></param>
    /// <returns></returns>
    public static T Find<T>(T[] array, FindHandler<T> handler)
    {
        // Returns the first match in index order, so a later duplicate that also matches is never
        // returned.
        foreach (var item in array)
        {
            if (handler(item))
            {
                return item;
            }
        }
        // When nothing matches, the result is default(T), which is null for reference types and 0
        // for numbers, so a stored default value that matches looks the same as no match.
        return default(T);
    }

    /// <summary>
    /// 找到符合条件的数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    /// <param name="handler"></param>
    /// <returns></returns>
    public static T[] FindAll<T>(T[] array, FindHandler<T> handler)
    {
        // Matches are collected in their original order.
        List<T> found = new List<T>();
        foreach (var item in array)
        {
            if (handler(item))
            {
                found.Add(item);
            }
        }
        // An empty result is returned as a fresh zero-length array, never null.
        if (found.Count <= 0)
        {
            return new T[0];
        }
        return found.ToArray();
    }

    // 从一个类型获取其中一个值，返回这个被需要获取的值的集合

    public static TKey[] Select<T, TKey>(T[] array, SelectHandler<T, TKey> handler)
    {
        // keys[i] always comes from array[i], so the output keeps the input order and length.
        TKey[] keys = new TKey[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            keys[i] = handler(array[i]);
        }
        return keys;
    }
}
