/*
 * Software agreement screen whose only control is a back button that closes it; the listener is
 * attached in Unity's Start.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;
using UnityEngine.EventSystems;

public class UISoftwareProtocol : BaseILUI
{
    [SerializeField]
    public Button mBack;

    void OnClickBack(Button go)
    {
        UIClose();
    }

    public void InitUI()
    {
		if( mBack != null )
		{
			mBack.onClick.AddListener( ()=>{ OnClickBack(mBack); } );
		}
	}

    void Start()
    {
        InitUI();
    }
}
