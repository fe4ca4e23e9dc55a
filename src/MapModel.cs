using UnityEngine;

public class MapModel
{
    public string ab_file;

    public string abName;

    public GameObject buildPrefab;

    public AssetBundle assetBundle;

    /// <summary>
    /// 资源下载完成
    /// </summary>
    public bool downComplete;

    /// <summary>
    /// 资源显示logo
    /// </summary>
    public GameObject buildLogo;

    /// <summary>
    /// 资源文件判断方法是否相同
    /// </summary>
    public override bool Equals(object obj) {
        return ToString() == obj.ToString();
    }

    /// <summary>
    /// 比较时返回 源文件
    /// </summary>
    public override string ToString() {
        return ab_file;
    }
}
