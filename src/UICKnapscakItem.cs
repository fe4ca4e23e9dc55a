/*
 * One backpack coupon row. RefreshItem shows the name, goods name and validity range and keeps gid
 * as a string, which the use button passes to WeiXinSDK.OpenCupon.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using Ma;
public class UICKnapscakItem : MonoBehaviour
{
    public Button btnUse;
    public Text mTextName;
    public Text mTextGoodsName;
    public Text mTextDate;
    public string cuponId;
    public void Start()
    {
        btnUse.onClick.AddListener(OnBtnUse);
    }
    public void RefreshItem(KnapsackItemJson data)
    {
        mTextDate.text = "过期时间" + data.exp_from +"-"+data.exp_to;
        mTextName.text = data.name;
        mTextGoodsName.text = data.goods_name;
        cuponId = data.gid.ToString();
    }
    public void OnBtnUse()
    {
        // On any platform other than Android, the button does nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            TorroNia.SingletonMono<WeiXinSDK>.I.OpenCupon(cuponId);
        }
    }

}
