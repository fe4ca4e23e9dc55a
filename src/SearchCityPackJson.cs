/*
 * Serializable reply listing SearchCity entries with id, name, code and province code; code starts
 * as "0".
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SearchCityPackJson : Data.BaseResponse
{
    public List<SearchCity> result = new List<SearchCity>();
}

[System.Serializable]
public class SearchCity
{
    public int id;
    public string name;
    public string code = "0";
    public string prov_code;
}
