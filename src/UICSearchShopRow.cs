/*
 * Selectable row in the map search results. Clicking stores its shop on the UIMapSearch UI, clears
 * every other row's border and highlights its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICSearchShopRow : MonoBehaviour
{
    public Text text;
    public Button btnRow;
    public MapShopJson shop;
    public Image border;
    void Start()
    {
        btnRow.onClick.AddListener(OnClickRow);
    }

    private void OnClickRow()
    {
        TorroNia.UIMa.GetUI<UIMapSearch>(EUI.UIMapSearch).shop = shop;
        // FindObjectsOfType returns only active rows, so inactive rows keep their border state.
        UICSearchShopRow[] shopRows = FindObjectsOfType<UICSearchShopRow>();
        foreach (var item in shopRows)
        {
            item.border.gameObject.SetActive(false);
        }
        this.border.gameObject.SetActive(true);
    }
}
