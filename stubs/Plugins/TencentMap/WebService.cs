// Stand-in for the Tencent Map SDK's web service, POI creator and easing; reverse geocoding asks the map web
// service's geocoder (answered by the server stand-in through the web redirect).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using TencentMap.CoordinateSystem;
using UnityEngine;
using UnityEngine.Networking;

namespace TencentMap.WebService
{
    public class RGCOption
    {
        internal Coordinate coordinate;
        internal int getPoi;

        public void SetCoordinate(Coordinate coordinate) => this.coordinate = coordinate;

        public void SetGetPoi(int getPoi) => this.getPoi = getPoi;
    }

    public class RGCResult
    {
        public int status;
        public string message;
        public RGCResultDetail result;
    }

    public class RGCResultDetail
    {
        public string address;
        public List<RGCPoi> pois = new List<RGCPoi>();
    }

    public class RGCPoi
    {
        public string address;
    }

    public class WebServiceManager
    {
        static readonly WebServiceManager instance = new WebServiceManager();

        public static WebServiceManager GetInstance() => instance;

        /// <summary>The address at the coordinate and, with SetGetPoi(1), the places around it, from the web service's
        /// geocoder; answered on the main thread, null when the service can't be reached or gives no result.</summary>
        public void ReverseGeoCoder(RGCOption option, Action<RGCResult> callback)
        {
            var url = string.Format(CultureInfo.InvariantCulture, "https://apis.map.qq.com/ws/geocoder/v1/?location={0},{1}&get_poi={2}",
                option.coordinate.latitude, option.coordinate.lontitude, option.getPoi);
            Task.Run(() => Ask(url)).ContinueWith(t => Engine.RunOnMainThread(() => callback(t.IsFaulted ? null : t.Result)));
        }

        static RGCResult Ask(string url)
        {
            using var reply = WebRedirect.client.Send(WebRedirect.Request(HttpMethod.Get, url));
            var json = JsonNode.Parse(reply.Content.ReadAsStringAsync().Result);
            var result = json["result"];
            if (result == null) return null;
            return new RGCResult
            {
                status = (int)json["status"], message = (string)json["message"],
                result = new RGCResultDetail { address = (string)result["address"], pois = result["pois"].AsArray().Select(p => new RGCPoi { address = (string)p["address"] }).ToList() },
            };
        }
    }
}

namespace TencentMap.POI
{
    public class POICreator : MonoBehaviour
    {
        public virtual void OnEnable() { }

        protected virtual void m(float value) { }
    }
}

namespace TencentMap
{
    public static class Interpolate
    {
        /// <summary>Eases from start to end, fast at first: 1 - (1 - t)^4, t clamped to 0..1.</summary>
        public static double Quartic_EaseOut(double start, double end, float t)
        {
            double u = 1 - Math.Clamp(t, 0f, 1f);
            return start + (end - start) * (1 - u * u * u * u);
        }
    }
}
