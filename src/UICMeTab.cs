/*
 * A row in the "me" tab that opens a UI chosen by its index when clicked: 0 shows the player's own
 * person card, and 1 to 4 open the QR code, knapsack, settings and create-room screens; any other
 * index does nothing.
 */
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UICMeTab : MonoBehaviour
{
    public int index;
    public Button btnRow;

    void Start()
    {
        // Falls back to a Button on the same object when none is assigned.
        if (btnRow == null) btnRow = GetComponent<Button>();
        btnRow.onClick.AddListener(OnClickRow);
    }

    void Update()
    {

    }

    private void OnClickRow()
    {
        //我的名片
        if (index == 0)
        {
            PersonCardArgs args = new PersonCardArgs();
            args.user = PlayerMa.I.user;
            args.addBtnType = 1;
            args.setBtnType = 1;
            UIMa.ShowUI(EUI.UIPersonCard, args);
        }
    
        //二维码
        if (index == 1)
        {
            UIMa.ShowUI(EUI.UISelfQRCode);
        }
  
        //背包
        if (index == 2)
        {
            UIMa.ShowUI(EUI.UIKnapsack);
        }

        //设置
        if (index == 3)
        {
            UIMa.ShowUI(EUI.UISet);
        }

        //创建房间
        if (index == 4)
        {
            UIMa.ShowUI(EUI.UICreateGameRoom);
        }
    }
}
