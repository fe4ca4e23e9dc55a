/*
 * Pop-up view with a title, a text input, and cancel and confirm buttons. InitUI registers a
 * listener on whichever of the two buttons is assigned.
 */
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UIPop : BaseUI
{
    [SerializeField]
    public Text mTitle;

    [SerializeField]
    public InputField mInputStatus;

    [SerializeField]
    public Button mBtnCancel;

    [SerializeField]
    public Button mBtnConfirm;

    public void InitUI()
    {
        if (mBtnCancel != null)
        {
            mBtnCancel.onClick.AddListener(delegate
            {

            });
        }
        if (mBtnConfirm != null)
		{
			mBtnConfirm.onClick.AddListener(delegate
			{

			});
		}
    }
}
