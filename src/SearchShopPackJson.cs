/*
 * Serializable reply carrying one SearchShop. Unlike in MapShopJson, county_id here is an int and
 * mch is a string.
 */
using System;
using UnityEngine;

[Serializable]
public class SearchShopPackJson : Data.BaseResponse
{
    public SearchShop result;
}

[Serializable]
public class SearchShop
{
    public int id;
    public int county_id;
    public string store_name;
    public string shopowner;
    public string plate;
    public string mobile;
    public string address;
    public string lnglat;
    public string mch;
}
