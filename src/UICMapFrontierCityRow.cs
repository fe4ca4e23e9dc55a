/*
 * A map frontier list row that holds a SearchCity. Clicking it passes that city to the
 * UIMapFrontier panel through SetCity and then calls CenterCity, so city must be assigned before
 * the row is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using TorroNia;
using TorroNia.AutoQuote;

[AAutoQuote]
public class UICMapFrontierCityRow : MonoBehaviour
{
	[SerializeField]
	public Text mText;
    public Button btnRow;
    public SearchCity city;
    public void InitUI(){
	}
    // Use this for initialization
    void Start()
    {
        btnRow = this.GetComponent<Button>();
        btnRow.onClick.AddListener(OnClickRow);
    }

    private void OnClickRow()
    {
        UIMapFrontier ui = UIMa.GetUI<UIMapFrontier>(EUI.UIMapFrontier);
        ui.SetCity(city);
        ui.CenterCity();
    }
    // Update is called once per frame
    void Update()
    {
    }
}
