/*
 * Header UI over the 3D map that shows the player's avatar, nickname and the MapMa map address.
 * The back button loads WuConstant.MapScene and closes this UI.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;
using Data;
using Ma;

public class UIMap3D : BaseILUI
{
    public RawImage imgPortrait;//角色头像
    public Text tetName;//角色昵称
    public Text curPos;//当前位置
    public Button btnBack;//退出按钮

    void Start()
    {
        Debug.Log("开始打开 UIMap3D");
        // The avatar arrives asynchronously through OnHeadSet.
        TorroNia.SingletonMono<HTTPMa>.I.DownloadTexture(TorroNia.Singleton<PlayerMa>.I.user.headImg, OnHeadSet);

        tetName.text = TorroNia.Singleton<PlayerMa>.I.user.nickname;
        curPos.text = TorroNia.Singleton<MapMa>.I.map.address;

        btnBack.onClick.AddListener(OnBtnBack);
        Debug.Log("打开 UIMap3D");
    }

    private void OnHeadSet(Texture t)
    {
        // The image may already be destroyed when the download finishes, so the texture is then
        // dropped.
        if(imgPortrait==null)
            return;
        imgPortrait.texture = t;
    }

    private void OnBtnBack()
    {
        // 返回3D大地图
        TorroNia.Singleton<SceneMa>.I.LoadScene(WuConstant.MapScene);
        // 关闭自己
        UIClose();
    }
}
