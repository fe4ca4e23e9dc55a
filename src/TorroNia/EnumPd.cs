/*
 * Declares two enums: GUIType lists GUI control kinds, and the serializable EMaterialProcessData
 * lists material value types.
 */
using System;
using UnityEngine;
namespace TorroNia
{
    #region defineButton
    public enum GUIType
    {
        TextField,
        Label,
        Button,
    }
    #endregion
    #region   材质球相关
    [Serializable]
    public enum EMaterialProcessData
    {
        Color,
        Vector3,
        Vector2,
        Vector4,
        Float,
        Int,
    }
    #endregion

}
