/*
 * Declares enums for player slot, collision direction, impact type, resource loading mode and game
 * mode. EPlayerType, ECollisionDir and ECrashType start with None, their zero and default value.
 * By contrast, default(ELoadType) is AB and default(EGameMode) is NormalTest.
 */
using UnityEngine;

namespace TorroNia.PD
{
    #region  玩家
    public enum EPlayerType
    {
        None,
        First,
        Second,

    }
    #endregion
    /// <summary>
    /// 碰撞方向
    /// </summary>
    public enum ECollisionDir
    {
        None,
        Up,
        Bottom,
        Left,
        Right,
    }
    #region
    /// <summary>
    /// 撞击类型
    /// </summary>
    public enum ECrashType
    {
        None,
        ButtleRay,
        ButtleBlackBall,
        SkillFire,
        SkillIce,
        SuperGun,
        Monster,
        PirateMonster,
        BlowMonster,
        Chain,
        ChainQiTa,
        PirateMonsterAttackAnchor,
    }
    #region 资源读取方式
    public enum ELoadType
    {
        AB,
        Editor,
        Resource,
        TestAB,
    }
    #endregion
    public enum EGameMode
    {
        NormalTest,
        Normal,
    }
    #endregion
}
