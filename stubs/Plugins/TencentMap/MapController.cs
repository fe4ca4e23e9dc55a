// Stand-in for the Tencent Map SDK's map view: settings kept, coordinates mapped by a plain Web-Mercator projection.
using System;
using TencentMap.CoordinateSystem;
using UnityEngine;

namespace TencentMap.API
{
    public class MapController : MonoBehaviour
    {
        const double EarthRadius = 6378137;

        // The coordinate at the world origin: the centre as last set; MoveOffset pans the centre within this frame.
        Coordinate origin, centre;
        double zoomLevel = 16, rotation, overlooking;
        int mapStyle;
        bool buildingEnabled = true;

        public Coordinate GetCoordinate() => centre;

        public void SetCoordinate(Coordinate coordinate) => origin = centre = coordinate;

        public double GetZoomLevel() => zoomLevel;

        public void SetZoomLevel(double level) => zoomLevel = level;

        /// <summary>Moves the centre by world units east (x) and north (y).</summary>
        public void MoveOffset(float x, float y) => centre = ToCoordinate(ConvertCoordinateToWorld(centre) + new Vector3(x, 0, y));

        /// <summary>x east, z north; 1 world unit = 1 Web-Mercator metre from the origin.</summary>
        public Vector3 ConvertCoordinateToWorld(Coordinate coordinate) =>
            new Vector3((float)(MercatorX(coordinate) - MercatorX(origin)), 0, (float)(MercatorY(coordinate) - MercatorY(origin)));

        /// <summary>The coordinate on the ground (y = 0) seen through the main camera at a screen point.</summary>
        public Coordinate ConvertScreenToCoordinate(Vector3 screenPosition)
        {
            var ray = Camera.main.ScreenPointToRay(screenPosition);
            return ToCoordinate(ray.GetPoint(-ray.origin.y / ray.direction.y));
        }

        public bool DidRender() => true;

        public void RotateDelta(double degrees) => rotation = ((rotation + degrees) % 360 + 360) % 360;

        public double GetRotation() => rotation;

        public void OverlookDelta(double degrees) => overlooking += degrees;

        public double GetOverlooking() => overlooking;

        public void SetBuildingEnable(bool enable) => buildingEnabled = enable;

        public void SetMapStyle(int style) => mapStyle = style;

        /// <summary>No buildings are drawn here, so there is nothing to hide.</summary>
        public void HidePartialBuilding(Coordinate coordinate, int width, int height) { }

        static double MercatorX(Coordinate c) => EarthRadius * c.lontitude * Math.PI / 180;

        static double MercatorY(Coordinate c) => EarthRadius * Math.Log(Math.Tan(Math.PI / 4 + c.latitude * Math.PI / 360));

        Coordinate ToCoordinate(Vector3 world)
        {
            var x = MercatorX(origin) + world.x;
            var y = MercatorY(origin) + world.z;
            return new Coordinate((2 * Math.Atan(Math.Exp(y / EarthRadius)) - Math.PI / 2) * 180 / Math.PI, x / EarthRadius * 180 / Math.PI);
        }
    }
}

namespace TencentMap.CoordinateSystem
{
    public struct Coordinate
    {
        public double latitude;
        public double lontitude;

        public Coordinate(double latitude, double lontitude)
        {
            this.latitude = latitude;
            this.lontitude = lontitude;
        }
    }
}
