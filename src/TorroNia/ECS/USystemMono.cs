/*
 * Base for entity behaviours. The entity calls them in the order PrepareInit, Init,
 * EntityCompleteInit, and finally Release.
 */
using UnityEngine;
namespace TorroNia.ECS
{
    /// <summary>
    /// 实体系统基类
    /// </summary>
    public class USystemMono : MonoBehaviour, IMa
    {
        /// <summary>
        /// Set by the entity after it calls Init, so in the non-queued mode Init runs only once.
        /// </summary>
        [HideInInspector]
        public bool isRunInit = false;
        [HideInInspector]
        public UEntity entity;
        [HideInInspector]
        public float initTime = 0;
        public virtual bool IsInit
        {
            get
            {
                return isInit;
            }

            set
            {
                isInit = value;
            }
        }
        /// <summary>
        /// Defaults to true, so a subclass that never clears it counts as ready right after Init.
        /// </summary>
        protected bool isInit = true;
        /// <summary>
        /// 初始化超时
        /// </summary>
        [HideInInspector]
        public float timeout = 6f;
        public virtual void Release() { }

        /// <summary>
        /// 实体初始化之前
        /// </summary>
        public virtual void PrepareInit() { }
        /// <summary>
        /// init
        /// </summary>
        public virtual void Init() { }

        /// <summary>
        /// 整个实体初始化完成
        /// </summary>
        public virtual void EntityCompleteInit() { }
    }
}
