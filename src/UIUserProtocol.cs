/*
 * User agreement screen with one back button that closes it, attached when Unity calls Start.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;

public class UIUserProtocol : BaseILUI
{
    [SerializeField]
    public Button mBack;

    void OnClickBack(Button go)
    {
        UIClose();
    }

    public void InitUI()
    {
        if (mBack != null)
        {
            mBack.onClick.AddListener(() => { OnClickBack(mBack); });
        }
    }

    void Start()
    {
        InitUI();
    }
}
