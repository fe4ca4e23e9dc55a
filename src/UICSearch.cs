/*
 * Search dialog for a room id with an input field and cancel and affirm buttons. Start runs
 * InitUI, which adds a click listener to each button that is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP.JSON;
using Data;
using TorroNia.AutoQuote;
using TorroNia;

[AAutoQuote]
public class UICSearch : MonoBehaviour
{
    [SerializeField]
    public InputField mInputRoomId;
	[SerializeField]
	public Button mBtnCancel;
	[SerializeField]
	public Button mBtnAffirm;

	public void InitUI(){
		if ( mBtnCancel != null){
			mBtnCancel.onClick.AddListener(() => { 
			});
		}
		if ( mBtnAffirm != null){
			mBtnAffirm.onClick.AddListener(() => { 
			});
		}
	}
	private void Start()
	{
		InitUI();
	}

    private void Update()
    {

    }
}
