using UnityEngine;
using UnityEngine.SceneManagement;

namespace TorroNia
{
    /// <summary>
    /// 自定义动画事件
    /// </summary>
    public interface IAnimaEvent
    {
        void OnAnimaEvent(string args);
    }
    /// <summary>
    /// 内存池对象接口
    /// </summary>
    public interface IPoolObjectBase
    {
        /// <summary>
        /// The name of the pool this object belongs to.
        /// </summary>
        string PoolName { get; set; }

        /// <summary>
        /// These two methods are called when the object is taken from its pool and when it is put
        /// back.
        /// </summary>
        void PoolInitObject();
        void PoolUnInitObject();
    }
    /// <summary>
    /// 内存池接口
    /// </summary>
    public interface IPool
    {
        void Clear();
        /// <summary>
        /// The number of objects the pool currently holds.
        /// </summary>
        int HasCount();
    }
    /// <summary>
    /// 管理器接口
    /// </summary>
    public interface IMa
    {
        /// <summary>
        /// Manager contract: IsInit reports whether Init has run, and Release tears the manager
        /// down.
        /// </summary>
        bool IsInit { get; }

        void Release();
        void Init();
    }



    #region 声音
    /// <summary>
    /// 声音类型
    /// </summary>
    public enum EAudioType
    {
        Common,
        SFX,
        BGM,
        TK,
        Theme,
        All,
    }
    #endregion

    #region    特效
    /// <summary>
    /// 特效类型
    /// </summary>
    public enum EEffectPlayType
    {
        /// <summary>
        /// 普通播放
        /// </summary>
        Normal,
        /// <summary>
        /// 绑定
        /// </summary>
        Bind,
        /// <summary>
        /// 绑定位置,不跟随旋转
        /// </summary>
        BindPosition,
        /// <summary>
        /// 跟踪用
        /// </summary>
        Track,
        /// <summary>
        /// 带移动的
        /// </summary>
        Motion,
    }
    #endregion
    #region UI
    /// <summary>
    /// The numeric values follow the stacking order, from Background at 0 to Top at 3.
    /// </summary>
    public enum UILayer
    {
        /// <summary>
        /// 摄像机（3D）
        /// </summary>
        Background = 0,
        /// <summary>
        /// 默认
        /// </summary>
        Default = 1,
        /// <summary>
        /// 弹窗（界面不大于弹窗，界面只能同时存在一个，但是弹窗和默认UI可以同时存在，弹窗需添加图述打开指定UI）
        /// </summary>
        Popup = 2,
        /// <summary>
        /// UGUI,默认自带新手预制体，显示加载进度，可以进行表现内容（动画），以及加载场景时可现实的内容，比如公司LOGO、游戏加载白屏
        /// </summary>
        Top = 3,
    }
    #endregion
}
