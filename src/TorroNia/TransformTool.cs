/*
 * Adds Transform helpers for gathering, searching, clearing and attaching child objects, and for
 * turning a list of transforms into world positions. Some walk only direct children, others the
 * whole subtree. GetChildTransforms and FindEnd rely on GetComponentsInChildren; the rest use
 * childCount and GetChild, which include inactive children.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// Transform 扩展
    /// </summary>
    public static class TransformTool
    {
        /// <summary>
        /// Returns direct children only, inactive ones included, in sibling order.
        /// </summary>
        public static List<Transform> GetAllChild(Transform node)
        {
            List<Transform> childs = new List<Transform>();
            for (int i = 0; i < node.childCount; i++)
            {
                childs.Add(node.GetChild(i));
            }
            return childs;
        }

        public static Transform[] GetChildTransforms(this Transform parent)
        {
            // The parent itself comes first and is skipped. All active descendants are included,
            // not just direct children; an inactive parent finds none and gives an empty array.
            Transform[] allT = parent.GetComponentsInChildren<Transform>();
            Transform[] allChildT = new Transform[Mathf.Max(allT.Length - 1, 0)];
            for (int i = 1; i < allT.Length; ++i)
            {
                allChildT[i - 1] = allT[i];
            }
            return allChildT;
        }

        public static void RemoveAllChildren(this Transform parent)
        {
            if (parent == null || parent.childCount == 0) return;
            // Destroy takes effect at the end of the frame, so the children still exist and still
            // count in childCount right after this call.
            List<Transform> temp = new List<Transform>();
            for (int i = 0; i < parent.childCount; i++)
            {
                temp.Add(parent.GetChild(i));
            }
            foreach (Transform item in temp)
            {
                GameObject.Destroy(item.gameObject);
            }
            temp.Clear();
        }

        public static void AddChild(this Transform parent, Transform child)
        {
            if (child == null) return;
            // SetParent keeps the world pose; the lines after it reset the local pose so the child
            // sits at the parent's origin with unit scale and no rotation.
            child.SetParent(parent);
            child.transform.localPosition = Vector3.zero;
            child.transform.localScale = Vector3.one;
            child.transform.localRotation = Quaternion.identity;
        }
        /// <summary>
        /// Appends direct children to tList without clearing it.
        /// </summary>
        public static void GetChild(this Transform t, List<Transform> tList)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                tList.Add(t.GetChild(i));
            }
        }
        /// <summary>
        /// 递归获取子节点
        /// </summary>
        public static void RecursionTrans(this Transform t, List<Transform> tList, bool isSelf = true)
        {
            // The root is added only when the list starts empty; recursive calls pass a non-empty
            // list, so they add no selves. The walk is depth-first: a root with child A (holding
            // A1) and B gives root, A, A1, B.
            if (tList.Count == 0 && isSelf)
            {
                tList.Add(t);
            }
            for (int i = 0; i < t.childCount; i++)
            {
                var childt = t.GetChild(i);
                tList.Add(childt);
                RecursionTrans(childt, tList);
            }
        }

        /// <summary>
        /// 递归查找子节点
        /// </summary>
        public static Transform RecursionSearch(this Transform t, string name)
        {
            // Searches depth-first and checks self first, including inactive children; the first
            // match found is returned, or null if there is none.
            if (t.name == name) return t;
            if (t.childCount == 0) return null;
            Transform subSearchT = null;
            for (int i = 0; i < t.childCount; i++)
            {
                subSearchT = RecursionSearch(t.GetChild(i), name);
                if (subSearchT != null) break;
            }
            return subSearchT;
        }

        /// <summary>
        /// 获取指定对象下以name命名的子对象（包含未激活的）
        /// </summary>
        /// <param name="go"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Transform FindEnd(this Transform go, string name)
        {
            // The second argument includes inactive objects; go itself is among the results and is
            // checked first.
            var allChild = go.GetComponentsInChildren(typeof(Transform), true);
            foreach (Transform item in allChild)
            {
                if (item.name == name) return item;
            }
            return null;
        }

        public static Vector3[] ToPaths(List<Transform> go)
        {
            // Holds world positions in list order; an empty list gives an empty array.
            Vector3[] paths = new Vector3[go.Count];
            for (int i = 0; i < go.Count; i++)
            {
                paths[i] = go[i].position;
            }
            return paths;
        }
    }
}
