using System;
using UnityEngine;

/// <summary>
/// Response wrapper whose result is a single record, not a list.
/// </summary>
[Serializable]
public class InitMapPackJson : Data.BaseResponse
{
    /// <summary>
    /// No initialiser here, so result stays null unless the response sets it; check it before use.
    /// </summary>
    public InitMapJson result;
}





/// <summary>
/// 商家数据
/// </summary>
[Serializable]
public class InitMapJson
{
    public int id;
    /// <summary>
    /// 刷子ID
    /// </summary>
    public int szr;

    /// <summary>
    /// 商户
    /// </summary>
    public int mch;


    /// <summary>
    /// 城市
    /// </summary>
    public int county_id;


    /// <summary>
    /// 刷子名字
    /// </summary>
    public string nickname = string.Empty;


    /// <summary>
    /// 刷子头像
    /// </summary>
    public string headImg = string.Empty;

    /// <summary>
    /// 地址
    /// </summary>
    public string address = string.Empty;


    /// <summary>
    /// 经度
    /// </summary>
    public string log = string.Empty;

    /// <summary>
    /// 纬度
    /// </summary>
    public string lat = string.Empty;
}

/// <summary>
/// 商家数据
/// </summary>
[Serializable]
public class InitMapJsonResult
{
}
