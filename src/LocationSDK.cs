/*
 * Bridges native location services to the game. SingleLocation and the sustained start and end
 * methods call static methods on the class named by locationClass through AndroidSDKHelper.
 * Results come back as a JSON string to OnLocationChanged, which parses it into json and
 * substitutes a fixed fallback when both coordinates are zero or the address is empty. It then
 * raises onSingleLocation and posts the position through PlayerMa. Start builds two presets and
 * seeds json with the one isDefaultChengDu selects; SimulationLocal replays that preset, so Start
 * must have run first.
 */
using UnityEngine;
using System;
using TorroNia;
public class LocationSDK : SingletonMono<LocationSDK>
{

    [Serializable]
    public class LocationJson
    {
        /// <summary>
        /// 纬度
        /// </summary>
        public double latitude;

        /// <summary>
        /// 经度
        /// </summary>
        public double longitude;

        /// <summary>
        /// 城市
        /// </summary>
        public string city;

        /// <summary>
        /// 区域代码
        /// </summary>
        public string cityCode;

        /// <summary>
        /// 地址描述
        /// </summary>
        public string address;

        /// <summary>
        /// 场景名称
        /// </summary>
        public string name;

        /// <summary>
        /// 街道
        /// </summary>
        public string streetNo;

        /// <summary>
        /// 省
        /// </summary>
        public string province;

        /// <summary>
        /// 国家
        /// </summary>
        public string nation;

    }

    /// <summary>
    /// Current location. It holds preset values from Start until a native result replaces it.
    /// </summary>
    public LocationJson json;

    private LocationJson chengduJson;

    private LocationJson beijing;

    public string locationClass = "com.unity3d.player.tlocal.TLocalTool";

    /// <summary>
    /// Set on the first callback that is not "false", even if the fallback values then replace the
    /// parsed content.
    /// </summary>
    public bool isLocation = false;


    /// <summary>
    /// 是否设置模拟定位 成都
    /// </summary>
    public bool isDefaultChengDu = false;

    /// <summary>
    /// Raised before the position is posted, with either the object stored in json or a preset
    /// instance.
    /// </summary>
    public event Action<LocationJson> onSingleLocation;

    public void Start()
    {
        chengduJson = new LocationJson();
        chengduJson.latitude = 30.704443;
        chengduJson.longitude = 104.096687;
        chengduJson.cityCode = "2001";
        chengduJson.address = "四川省成都市示例路1号";

        beijing = new LocationJson();
        beijing.latitude = 39.948574;
        beijing.longitude = 116.601144;
        beijing.address = "北京市朝阳区";
        beijing.cityCode = "3";


        json = new LocationJson();


        if (isDefaultChengDu)
        {
            json.latitude = chengduJson.latitude;
            json.longitude = chengduJson.longitude;
            json.address = chengduJson.address;
            json.cityCode = chengduJson.cityCode;
        }
        else
        {
            json.latitude = beijing.latitude;
            json.longitude = beijing.longitude;
            json.address = beijing.address;
            json.cityCode = beijing.cityCode;
        }
        
    }

    //单次定位
    public void SingleLocation()
    {
        AndroidSDKHelper.FuncStaticCall(locationClass, "SingleLocation");

        // The native call is made on every platform; in the Windows editor a preset answer also
        // follows immediately.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            SimulationLocal();
        }
        
    }

    //持续定位_开始
    public void SustainLocationStart()
    {
        AndroidSDKHelper.FuncStaticCall(locationClass, "SustainLocationStart");
    }

    //持续定位_结束
    public void SustainLocationEnd()
    {
        AndroidSDKHelper.FuncStaticCall(locationClass, "SustainLocationEnd");
    }


    void SimulationLocal()
    {
        LocationJson json = new LocationJson();

        if (isDefaultChengDu)
        {
            // Hands out the preset object itself, so a listener that edits it changes the preset.
            json = chengduJson;
        }
        else
        {
            json = beijing;
        }

        if (onSingleLocation != null)
        {
            onSingleLocation(json);
        }

        PlayerMa.I.PostUserLocation(json.longitude, json.latitude, json.address);
    }


    /// <summary>
    /// 收到定位结果返回到unity android
    /// </summary>
    /// <param name="str"></param>
    public void OnLocationChanged(string str)
    {
        //出现没有开启定位
        if ("false".Equals(str))
        {

            SimulationLocal();

            return;
        }

        isLocation = true;

        Debug.Log("OnLocationChanged " + str);

        json = JsonUtility.FromJson<LocationJson>(str);

        Debug.Log("进入Unity: OnLocationChanged " + json.longitude + "  " + json.latitude  + "  " + json.address);

        // The fallback writes the same coordinates and address as chengduJson, whatever
        // isDefaultChengDu says; cityCode keeps the parsed value.
        if ((json.longitude == 0 && json.latitude == 0) || string.IsNullOrEmpty(json.address))
        {
            json.latitude = 30.704443;
            json.longitude = 104.096687;
            json.address = "四川省成都市示例路1号";
            Debug.Log("设置默认地址");
        }


        if (onSingleLocation != null)
        {
            onSingleLocation(json);
        }

        PlayerMa.I.PostUserLocation(json.longitude, json.latitude, json.address);
        
    }


    /// <summary>
    /// 收到定位结果返回到unity ios
    /// </summary>
    /// <param name="str"></param>
    public void OnStatusUpdate(string str)
    {
        // Only logs; the string is not read.
        Debug.Log("进入Unity: OnStatusUpdate");
    }
}
