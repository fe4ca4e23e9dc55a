/*
 * Turns its GameObject into an entity. PrepareSystem gets or registers a UEntity in UWorld.active
 * and, once the world is initialised, builds the entity's behaviour list and starts its init.
 * Subclasses can override OnPrepareInit and OnCompleteInit, which are wired to the entity's
 * events.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
namespace TorroNia.ECS
{
    public class UEntityMono : USystemMono
    {
        /// <summary>
        /// 系统初始化
        /// </summary>
        [Header("系统初始化")]
        public List<USystemMono> orderList = new List<USystemMono>();
        /// <summary>
        /// 传递Entity
        /// </summary>
        [Header("传递Entity")]
        public List<UEntityDelivery> deliveryList = new List<UEntityDelivery>();
        [HideInInspector]
        public UEntity curEntity;
        public virtual void OnPrepareInit(UEntity entity) { }
        public virtual void OnCompleteInit(UEntity entity) { }

        /// <summary>
        /// 准备实体系统初始化
        /// </summary>
        /// <param name="ue"></param>
        public void PrepareSystem(UEntity ue = null)
        {
            // Without an entity, a new one comes from UWorld.active.CreateEntity; a given one is
            // added to the world's entityList.
            if (ue == null)
            {
                ue = UWorld.active.CreateEntity();
            }
            else
            {
                UWorld.active.entityList.Add(ue);
            }
            curEntity = ue;
            if (UWorld.active.isInit)
            {
                Init();
            }
            else
            {
                // If the world is not ready yet, OnDelayInit runs once on the world's OnInit and
                // unsubscribes itself.
                UWorld.active.OnInit += OnDelayInit;
            }
        }

        void OnDelayInit()
        {
            UWorld.active.OnInit -= OnDelayInit;
            Init();
        }

        void Init()
        {
            // Subscribed before PrepareInit so that the hooks see both events.
            curEntity.onPrepareInit += OnPrepareInit;
            curEntity.onComplete += OnCompleteInit;
            // A filled orderList fixes the init order. Otherwise SetRoot collects the USystemMono
            // behaviours in the hierarchy, this one included.
            if (orderList.Count > 0)
            {
                curEntity.SetRoot(gameObject, false);
                curEntity.AddSystemRang(orderList);
            }
            else
            {
                curEntity.SetRoot(this.gameObject);
            }
            curEntity.PrepareInit();

            // An empty list is filled from active children and this object. By then that includes
            // the root's UEntityDelivery, which was added during PrepareInit.
            if (deliveryList.Count == 0)
            {
                deliveryList = GetComponentsInChildren<UEntityDelivery>().ToList();
            }

            for (int i = 0; i < deliveryList.Count; i++)
            {
                if (deliveryList[i] != null)
                {
                    deliveryList[i].entity = curEntity;
                }
            }
        }
    }
}
