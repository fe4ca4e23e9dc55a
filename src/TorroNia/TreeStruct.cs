using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 树结构
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TreeStruct<T>
    {
        /// <summary>
        /// index holds the node's depth, with the root at 0. maxIndex is static, so it is shared by
        /// every tree with the same T.
        /// </summary>
        T mValue;
        TreeStruct<T> mParent = null;
        List<TreeStruct<T>> mChildren = new List<TreeStruct<T>>();
        public int index = 0;
        public static int maxIndex = 0;
        public T Value { get => mValue; set => mValue = value; }

        public List<TreeStruct<T>> Children { get => mChildren; }
        public TreeStruct<T> Parent { get => mParent; set => mParent = value; }






        public bool IsChildrenNull()
        {
           return mChildren == null || mChildren.Count == 0;
        }

        /// <summary>
        /// 移除子类
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public virtual bool RemoveChild(TreeStruct<T> node)
        {
            // Compares by reference and removes only the first match. The removed node keeps its
            // Parent reference.
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] == node)
                {
                    Children.RemoveAt(i);
                    return true;
                }
            };

            return false;
        }

        /// <summary>
        /// 增加子类
        /// </summary>
        /// <param name="node"></param>
        public virtual void AddChild(TreeStruct<T> node)
        {
            // A node that is already a child only logs an error; the tree is left unchanged.
            if (mChildren.Contains(node))
            {
                Debug.LogError("重复包含子节点");
                return;
            }

            // The node is detached from its old parent first, so it never sits in two child lists.
            if (node.Parent != null)
            {
                node.Parent.Children.Remove(node);
            }
            node.Parent = this;
            mChildren.Add(node);
            // The depth is one more than this node's: a parent at 2 gives a child at 3 and
            // grandchildren at 4.
            node.index = this.index + 1;
            node.UpdateMaxIndex(node);
            UpdateChildIndex(node, node.index);
        }

        /// <summary>
        /// 计算升序度
        /// </summary>
        /// <param name="node"></param>
        public int CalMaxIndex(Func<TreeStruct<T>, bool> onForNode = null)
        {
            // Returns the greatest depth in this subtree. Nodes for which onForNode returns true
            // are skipped, but their children are still visited. Nodes with a null Value never
            // count.
            int calIndex = this.index;
            EachTree((node) =>
            {
                if (onForNode!=null)
                {
                    if(onForNode(node)) { return; }
                }
                
                if (calIndex < node.index)
                {
                    calIndex = node.index;
                }
            });
            return calIndex;
        }

        protected void EachTree(Action<TreeStruct<T>> onForNode, Func<TreeStruct<T>, bool> onIsNoForChild = null)
        {
            EachTreeNode(onForNode, this, onIsNoForChild);
        }

        /// <summary>
        /// Pre-order: a node is visited before its children. A null Value skips the callback but
        /// still descends. onIsNoForChild returning true stops descent below that node.
        /// </summary>
        protected void EachTreeNode(Action<TreeStruct<T>> onForNode, TreeStruct<T> element, Func<TreeStruct<T>, bool> onIsNoForChild)
        {
            if (element.Value != null)
            {
                onForNode(element);
            }

            if (onIsNoForChild!=null)
            {
                if (onIsNoForChild(element))
                {
                    return;
                }
            }
            if (element.Children!=null)
            {
                for (int i = 0; i < element.Children.Count; i++)
                {
                    EachTreeNode(onForNode, element.Children[i], onIsNoForChild);
                }
            }
        }

        #region 算法



        private void UpdateMaxIndex(TreeStruct<T> node)
        {
            // Recomputes this node's own depth by counting its ancestors (a node with a parent and
            // a grandparent gets 2), then raises the shared maxIndex if needed; AddChild calls it on
            // the new child.
            index = 0;
            var p = Parent;
            int searchCount = 0;
            while (p != null)
            {
                index++;
                p = p.Parent;


                searchCount++;
            }

            if (index > maxIndex)
            {
                maxIndex = index;
            }
        }

        /// <summary>
        /// Rewrites the depth of node and all its descendants, one deeper per level, so a moved
        /// subtree stays consistent, and raises the shared maxIndex to the deepest of them.
        /// </summary>
        private void UpdateChildIndex(TreeStruct<T> node, int index)
        {
            node.index = index;
            if (index > maxIndex)
            {
                maxIndex = index;
            }
            index++;

            for (int i = 0; i < node.Children.Count; i++)
            {
                UpdateChildIndex(node.Children[i], index);
            }

        }

        /// <summary>
        /// 寻找子节点
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public int FindNode(TreeStruct<T> node)
        {
            return Children.FindIndex((x) => x == node);
        }
        #endregion
    }
}
