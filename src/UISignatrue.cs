/*
 * Signature editing panel. Confirm stores the full text in the profile screen's dic under
 * "signature", shows a shortened copy on its label, sends the full text to PlayerMa and hides the
 * panel. The back button only deactivates the GameObject; it does not go through UIClose.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;

public class UISignatrue : BaseILUI {

	[SerializeField]
    public Button mBtnBack;
    [SerializeField]
    public Button mBtnConfirm;
    [SerializeField]
    public InputField mInputField;
    [SerializeField]
    public Text mTextNum;

    void OnClickBtnBack(Button go) {
        gameObject.SetActive(false);
    }
    void OnClickBtnConfirm(Button go)
    {
        string txtSignatrue = mInputField.text;
        string mess = mInputField.text; //需求改为接口接收全部的签名内容

        if (txtSignatrue != "")
        {
            UISelfSet self = UIMa.GetUI<UISelfSet>(EUI.UISelfSet);
            self.dic["signature"] = txtSignatrue;
            // Text over 10 characters becomes its first 9 plus "..", so 12 characters show as 11.
            // A 10-character text stays whole.
            if (txtSignatrue.Length > 10)
            {
                txtSignatrue = txtSignatrue.Substring(0, 9) + "..";
            }
            self.mTextSignatrue.text = txtSignatrue;
            mInputField.text = " ";
            gameObject.SetActive(false);
            TorroNia.Singleton<PlayerMa>.I.SetSignature(mess);
        }
        else
        {
            // Empty input keeps the panel open and only shows a notice.
            UIPopTool.ShowPop("内容不能为空！");
        }
    }
    public void InitUI()
    {
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(()=>{ OnClickBtnBack(mBtnBack); });
        }
        if (mBtnConfirm != null)
        {
            mBtnConfirm.onClick.AddListener(()=>{ OnClickBtnConfirm(mBtnConfirm); });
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
        mInputField.text=" ";
	}
    public override void NormalUpdate()
    {
        // Recomputed every frame from the current text length, shown against 25.
        mTextNum.text=mInputField.text.Length.ToString()+"/25";
    }

	// 接收到关闭消息后，调用 Close
	public override void NormalClose()
	{
	}
    
}
