/*
 * Fetches coupon data for a merchant and for the user's collection, then broadcasts the results.
 * Each request method refills the inherited dic and hands a callback to HTTPMa. The callbacks
 * parse the reply's result member, swap in the new list, and notify ShopCouponsMaArgs or
 * KnapsackArgs so listeners can read curShopCouponList or kanpsackData.
 */
using BestHTTP.JSON.LitJson;
using Data;
using Ma;
using System.Collections.Generic;
using TorroNia;
using UnityEngine;

public class CuponsMa : BaseLogicMa<CuponsMa>
{
    public List<CouponInfoJson> curShopCouponList = new List<CouponInfoJson>();

    public List<KnapsackItemJson> kanpsackData = new List<KnapsackItemJson>();
    private CuponsMa() { }

    public void GetShopCoupons(int mchId)
    {
        // An mchId of 1 returns at once with no request, leaving curShopCouponList unchanged.
        if (mchId==1)
        {
            return;
        }
        dic.Clear();
        dic.Add("mch_id", mchId.ToString());
        
        HTTPMa.I.SendHTTP("https://api.social.example/api/getmch",dic,OnGetShopCoupons,BestHTTP.HTTPMethods.Get,true);
    }

    public void GetCouponsByUser(string szrId, int wqId)
    {
        dic.Clear();
        dic.Add("szr_id", szrId);
        dic.Add("wq_id", wqId.ToString());

        // The reply is only logged; no field or event is updated.
        HTTPMa.I.SendHTTP("api/getDraw", dic, (obj) => {

            Debug.Log(obj.ToJson());
        });
    }

    public void GetKnapsack(string szrID,string page)
    {
        dic.Clear();
        dic.Add("szr_id", szrID);
        dic.Add("page_no", page);

        HTTPMa.I.SendHTTP("/api/myDiscount", dic, OnGetKnapsack);
    }


    void OnGetKnapsack(JsonData obj)
    {
        // This empties the old list object before the field is repointed to the parsed weiquan
        // list, so anything still holding the old reference sees it empty.
        kanpsackData.Clear();
        Debug.Log(obj["result"].ToJson());
        KnapsackJson _d = JsonUtility.FromJson<KnapsackJson>(obj["result"].ToJson());

        kanpsackData = _d.weiquan;

        EventMa.Notify(KnapsackArgs.EventId);
    }

    public void OnGetShopCoupons(JsonData obj)
    {
        Debug.Log(obj["result"].ToJson());
        ShopCouponJson data = JsonUtility.FromJson<ShopCouponJson>(obj["result"].ToJson());
        curShopCouponList = data.weiquans;

        EventMa.Notify(ShopCouponsMaArgs.EventId);
    }


    public class ShopCouponsMaArgs : BaseEventArgs
    {
        public static readonly int EventId = typeof(ShopCouponsMaArgs).GetHashCode();
    }

    public class KnapsackArgs : BaseEventArgs
    {
        public static readonly int EventId = typeof(KnapsackArgs).GetHashCode();
    }
}
