/*
 * A photo cell in a quick album that also holds a select panel. Start runs InitUI, which wires
 * mRawImage to OnClickRawImage. OnBtnCancel hides panSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia.AutoQuote;
using TorroNia;

[AAutoQuote]
public class UICQuickAlbumPhoto : MonoBehaviour
{
	[SerializeField]
	public Button mRawImage;
	public int index;

	private bool isPressed;
	private float spendTime;

	public GameObject panSelect;
	public Button btnCancel;
	public Button btnDelete;
	private void OnClickRawImage(Button go)
	{
	}

	public void InitUI(){
		if ( mRawImage != null){
			mRawImage.onClick.AddListener(() => { 
				OnClickRawImage(mRawImage);
			});
		}
	}
	private void Start()
	{
		InitUI();
	}

	private void OnBtnCancel()
	{
		panSelect.SetActive(false);
	}

	private void OnBtnDelete()
	{
		// Destroys the whole object that holds panSelect, and the panel goes with it.
		Destroy(panSelect.transform.parent.gameObject);
	}
}
