/*
 * A Data.BaseResponse subclass whose result field starts as an empty DiscountRollJson made only of
 * string fields.
 */
using System;
using UnityEngine;

[Serializable]
public class DiscountPackJson : Data.BaseResponse
{
    public DiscountRollJson result = new DiscountRollJson();
}


[Serializable]
public class DiscountRollJson
{
    public string id;
    public string name;
    public string price;
    public string exp_from;
    public string exp_to;
    public string offer_tip;
    public string use_tip;
}
