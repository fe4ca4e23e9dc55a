/*
 * Describes one UI layer: its sort order and the named RectTransform whose children are that
 * layer's panels.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 管理的层级
    /// </summary>
    public class UILayerData
    {
        public int sortingOrder;

        public string rtName;

        public RectTransform rt;
    }
}
