// Stand-in for the phone's location plug-in: the position comes from the setting PLAYER_LOCATION
// ("lat,lon,city,cityCode,address"); without it the phone reports no location ("false").
using System;
using System.Globalization;
using System.Text.Json;

namespace com.unity3d.player.tlocal
{
    public static class TLocalTool
    {
        public static void SingleLocation()
        {
            var p = (Environment.GetEnvironmentVariable("PLAYER_LOCATION") ?? "").Split(',', 5);
            if (p.Length < 2 || !double.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                || !double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
            {
                UnityPlayer.UnitySendMessage("LocationSDK", "OnLocationChanged", "false");
                return;
            }
            string Part(int i) => p.Length > i ? p[i] : "";
            UnityPlayer.UnitySendMessage("LocationSDK", "OnLocationChanged", JsonSerializer.Serialize(new
            {
                latitude = lat, longitude = lon, city = Part(2), cityCode = Part(3), address = Part(4), name = "", streetNo = "", province = "", nation = ""
            }));
        }

        /// <summary>The position does not change, so continuous location reports it once.</summary>
        public static void SustainLocationStart() => SingleLocation();

        public static void SustainLocationEnd() { }
    }
}
