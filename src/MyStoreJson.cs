/*
 * Serializable reply whose result is a list of MyStore records. Each store carries the shop fields
 * seen in MapShopJson plus an image, separate longitude and latitude strings, per-platform bundle
 * names, area and mo_type.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MyStoreJson : Data.BaseResponse
{
    public List<MyStore> result = new List<MyStore>();
}

[Serializable]
public class MyStore
{
    public int id;
    public string county_id;
    public string store_name;
    public string shopowner;
    public string plate;
    public string mobile;
    public string address;
    public string lnglat;
    public int mch;

    public string dc_image;
    public string longitude;
    public string latitude;


    public string ios_ab_file;
    public string android_ab_file;

    public string area;

    public int mo_type;
}
