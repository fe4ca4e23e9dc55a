/*
 * Dialog for entering a social value. Confirm checks that the text is a whole number no greater
 * than 9999 and passes it to PlayerMa as a string.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;

public class UISocialStatus : BaseILUI {

	[SerializeField]
    public Text mTitle;
    [SerializeField]
    public InputField mInputStatus;
    [SerializeField]
    public Button mBtnCancel;
    [SerializeField]
    public Button mBtnConfirm;

    void OnClickBtnCancel(Button go)
    {
        UIClose();
    }
    void OnClickBtnConfirm(Button go)
    {
        // The dialog closes before any check, so rejected input ends with it closed and a notice
        // shown.
        UIClose();
        string sv = mInputStatus.text;
        if (string.IsNullOrEmpty(sv))
        {
            UIPopTool.ShowPop("值不能为空");
            return;
        }
        // Negatives pass the 9999 check.
        int sp;
        if (!int.TryParse(sv, out sp))
        {
            UIPopTool.ShowPop("身价只能是不超过9999的整数");
            return;
        }
        if (sp > 9999)
        {
            UIPopTool.ShowPop("身价最大值不能超过9999");
            return;
        }
        // The parsed number is sent back as text, so "007" goes out as "7" and " 42" as "42".
        sv = sp.ToString();
        TorroNia.Singleton<PlayerMa>.I.SetSocialValue(sv);//需求改为接口走之前的逻辑
    }
    public void InitUI()
    {
		if( mBtnCancel != null )
		{
			mBtnCancel.onClick.AddListener( ()=>{ OnClickBtnCancel(mBtnCancel); } );
		}
		if( mBtnConfirm != null )
		{
			mBtnConfirm.onClick.AddListener( ()=>{ OnClickBtnConfirm(mBtnConfirm); } );
		}
	}

    // Init 会在窗口构造完 GameObject 但 OnUIRefresh 执行前调用
	public override void NormalInit()
	{
		InitUI();
	}

	// 每次OnUIRefresh调用
	public override void NormalRefresh()
	{
        mInputStatus.text="";
	}

	// 接收到关闭消息后，调用 Close
	public override void NormalClose()
	{
	}

}
