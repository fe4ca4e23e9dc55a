// Stand-in for the Tencent Map SDK's web service, POI creator and easing; reverse geocoding echoes the coordinate.
using System;
using System.Collections.Generic;
using System.Globalization;
using TencentMap.CoordinateSystem;
using UnityEngine;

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

        /// <summary>Answers in the next frame; the address is the coordinate as "latitude,longitude" and no POI is known.</summary>
        public void ReverseGeoCoder(RGCOption option, Action<RGCResult> callback)
        {
            var c = option.coordinate;
            var address = string.Format(CultureInfo.InvariantCulture, "{0:F6},{1:F6}", c.latitude, c.lontitude);
            Engine.RunOnMainThread(() => callback(new RGCResult { status = 0, message = "query ok", result = new RGCResultDetail { address = address } }));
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
