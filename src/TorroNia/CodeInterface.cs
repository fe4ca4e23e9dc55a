using System;
using TorroNia;
using UnityEngine;

///执行顺序解析（Awake->OnEnable->Start->Update）
///Awake: 初始化脚本时候执行,主要是管理单例数值,初始化数据
///OnEnable: 物体活动时候执行,主要是监听事件,开启监听
///Start
///Update

namespace TorroNia {
    /// <summary>
    /// 系统刚启动时
    /// </summary>
    public interface IAwake
    {
        /// <summary>
        /// 理论上执行一次
        /// </summary>
        void Awake();
    }
    /// <summary>
    /// 物体激活
    /// </summary>
    public interface IOnEnable
    {
        /// <summary>
        /// Mirrors the MonoBehaviour callback of the same name. It runs each time the object is
        /// activated, and is the usual place to subscribe to events.
        /// </summary>
        void OnEnable();
    }
    /// <summary>
    /// Start方法
    /// </summary>
    public interface IStart
    {
        /// <summary>
        /// Runs after Awake and OnEnable, before the first Update.
        /// </summary>
        void Start();
    }
    /// <summary>
    /// 等同于UpdateMonobehaviour里的Updata方法
    /// </summary>
    public interface IUpdate
    {
        void Update();
    }

    /// <summary>
    /// 等同于MonoBehaviour里的FixedUpdate方法
    /// </summary>
    public interface IFixedUpdate
    {
        void FixedUpdate();
    }

    /// <summary>
    /// 物体注销
    /// </summary>
    public interface IOnDisable
    {
        /// <summary>
        /// Paired with OnEnable. It is the usual place to undo the subscriptions made there.
        /// </summary>
        void OnDisable();
    }

    /// <summary>
    /// 物体删除
    /// </summary>
    public interface IOnDestroy
    {
        /// <summary>
        /// Runs once, when the object is destroyed.
        /// </summary>
        void OnDestroy();
    }
    /// <summary>
    /// 引导接口
    /// </summary>
    public interface IInitQuick {
        /// <summary>
        /// Fast-path initialisation hook.
        /// </summary>
        void QuickInit();
    }
}
namespace TorroNia{
    /// <summary>
    /// 碰撞
    /// </summary>
    public interface IPhysicsCollisionEnter: IPhysicsParentDelivery
    {
        /// <summary>
        /// Collision and trigger callbacks use a 1 suffix so they do not clash with Unity's own
        /// message names. Each also receives the PhysicsParentDelivery that forwarded the event.
        /// </summary>
        void OnCollisionEnter1(Collision other,PhysicsParentDelivery delivery);
    }
    /// <summary>
    /// 碰撞中
    /// </summary>
    public interface IPhysicsCollisionStay: IPhysicsParentDelivery
    {
        void OnCollisionStay1(Collision other, PhysicsParentDelivery delivery);
    }
    /// <summary>
    /// 碰撞离开
    /// </summary>
    public interface IPhysicsCollisionExit: IPhysicsParentDelivery
    {
        void OnCollisionExit1(Collision other, PhysicsParentDelivery delivery);
    }
    /// <summary>
    /// 碰撞
    /// </summary>
    public interface IPhysicsTriggerEnter : IPhysicsParentDelivery
    {
        void OnTriggerEnter1(Collider other, PhysicsParentDelivery delivery);
    }
    /// <summary>
    /// 碰撞中
    /// </summary>
    public interface IPhysicsTriggerStay: IPhysicsParentDelivery
    {
        void OnTriggerStay1(Collider other, PhysicsParentDelivery delivery);
    }
    /// <summary>
    /// 碰撞离开
    /// </summary>
    public interface IPhysicsTriggerExit: IPhysicsParentDelivery
    {
        void OnTriggerExit1(Collider other, PhysicsParentDelivery delivery);
    }
    #region 射线

    /// <summary>
    /// 射线碰撞
    /// </summary>
    public interface IRayCollision
    {
        /// <summary>
        /// 射线碰撞
        /// </summary>
        void OnRayCollision(RayParentDelivery delivery);
    }
    #endregion
    #region 受击
    public interface IAttackItem
    {
        /// <summary>
        /// Called when this item takes a hit, with a string argument.
        /// </summary>
        void OnAttackSelf(string args);
    }
    #endregion
}

#region quick
namespace TorroNia.Attribute{
    /// <summary>
    /// Marker attribute with no members. Only its presence on a method can carry meaning.
    /// </summary>
    public class QuickMethod : System.Attribute
    {

    }
}

#endregion

/// <summary>
/// 怪物唤醒
/// </summary>
public interface IMonsterWakeUp
{
    void Wake();
}
