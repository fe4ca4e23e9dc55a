using UnityEngine;
namespace TorroNia.ECS
{
    /// <summary>
    /// 实体组件基类
    /// </summary>
    public class UBaseComponent : UComponent
    {
        /// <summary>
        /// 实体
        /// </summary>
        public UEntity entity;
    }
}
