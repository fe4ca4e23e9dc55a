/*
 * Dialog shown while placing a building: OnUIRefresh lists the pending shop from
 * SupermanMapMa.pack, and the buttons confirm placement, abandon it with a popup, or just close.
 * It derives from BaseUI and wires its buttons in Start rather than in a NormalInit override.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TorroNia;

public class UIModifyBuildInfo : BaseUI
{
    #region Field


    #endregion


    #region U3D UI button Event

    /// <summary>
    /// 本地
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBtnLocal(Button go)
    {
        //编辑器园点和坐标同时下发,在进入游戏后
        Singleton<SupermanMapMa>.I.PlaceBuild();

        // Closes only after PlaceBuild has been called.
        UIClose();
    }

    private void OnClickBtnCancel(Button go)
    {
        UIClose();
    }

    private void OnClickBtnGiveUpSet(Button go)
    {
        // Drops the pending placement before telling the user and closing.
        Singleton<SupermanMapMa>.I.GiveUpPlace();
        TorroNia.UIPopTool.ShowPop("放弃设置!!");
        UIClose();
    }

    #endregion

    #region UI 车内容
    
    [SerializeField] public Text mTitle;
    [SerializeField] public Button mBtnLocal;
    [SerializeField] public Button mBtnCancel;
    [SerializeField] public Button mBtnGiveUpSet;
    


    //UI

    /// <summary>
    /// UI初始化
    /// </summary>
    public void InitUI()
    {
        //编辑器园点和坐标同时下发,退出游戏有效
        if (mBtnLocal != null)
        {
            mBtnLocal.onClick.AddListener(delegate ()
            {
                this.OnClickBtnLocal(mBtnLocal);
            });
        }

        if (mBtnCancel != null)
        {
            mBtnCancel.onClick.AddListener(delegate ()
            {
                this.OnClickBtnCancel(mBtnCancel);
            });
        }
        
        if (mBtnGiveUpSet != null)
        {
            mBtnGiveUpSet.onClick.AddListener(delegate ()
            {
                this.OnClickBtnGiveUpSet(mBtnGiveUpSet);
            });
        }
    }

    #endregion

    private void Start()
    {
        InitUI();
    }

    /// <summary>
    /// arg is ignored; the text always comes from SupermanMapMa.pack.
    /// </summary>
    public override void OnUIRefresh(object arg)
    {
        StringBuilder builder = new StringBuilder();
        MapShopJson shopInfo = Singleton<SupermanMapMa>.I.pack.shopInfo;

        // Four lines in order: ID, store name, plate and owner, each ended by a newline from
        // AppendLine.
        builder.AppendLine("ID: " + shopInfo.id);
        builder.AppendLine(shopInfo.store_name);
        builder.AppendLine(shopInfo.plate);
        builder.AppendLine(shopInfo.shopowner);
        mTitle.text = builder.ToString();
    }
}
