// Stand-in for the phone's navigation plug-in: no map app is opened here; its screen is shown as a line of text
// with the place it was given.
using System;
using System.Globalization;

namespace com.unity3d.player.map
{
    public static class JumpMapTool
    {
        public static void calMap(double lat, double lon, string address) =>
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[phone] navigation to {0},{1} {2}", lat, lon, address));
    }
}
