/*
 * Lists the current shop's coupons. Whenever the CuponsMa shop-coupons event fires, it grows the
 * child pool under tfContent to match curShopCouponList and refreshes one UICCuponItem per coupon.
 * The handler is registered in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Data;
using Ma;
public class UICGoodsInfo : MonoBehaviour
{
    public GameObject cuponItem;
    public Transform tfContent;

    void Start()
    {
        TorroNia.EventMa.Register(CuponsMa.ShopCouponsMaArgs.EventId, OnRefreshShopCoupons);
    }

    void OnDestroy()
    {
        TorroNia.EventMa.Unregister(CuponsMa.ShopCouponsMaArgs.EventId, OnRefreshShopCoupons);
    }

    private void OnRefreshShopCoupons()
    {
        List<CouponInfoJson> list = TorroNia.Singleton<CuponsMa>.I.curShopCouponList;
        int scNum = list.Count;
        int ccNum = tfContent.childCount;
        // Number of missing items. E.g. 5 coupons and 3 children give 2 new instances; a zero or
        // negative value creates none.
        int ep = scNum - ccNum;
        //剩余的依次实例化补满
        if (ep > 0)
        {
            for (int i = 0; i < ep; i++)
            {
                GameObject child = GameObject.Instantiate(cuponItem);
                child.transform.SetParent(tfContent.transform);
                child.transform.localScale = Vector3.one;
            }
        }

        for (int i = 0; i < tfContent.childCount; i++)
        {
            // Children past the list length are hidden rather than destroyed, so they can be
            // reused on the next event.
            if (i >= list.Count)
            {
                tfContent.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                UICCuponItem item = tfContent.GetChild(i).GetComponent<UICCuponItem>();
                item.RefreshItem(list[i]);
                if (!item.gameObject.activeInHierarchy)
                    item.gameObject.SetActive(true);
            }
        }
    }
}
