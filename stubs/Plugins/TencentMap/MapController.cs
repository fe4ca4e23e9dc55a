// Stand-in for the Tencent Map SDK's map view: no tiles are drawn; the view it is asked for (centre, zoom level,
// rotation) is where it puts the map camera's rig, and coordinates map to the ground (y = 0) in Web-Mercator metres
// from the first centre it was given, at the scale of 256-pixel tiles (one screen height covers Screen.height
// pixels of the zoom level). The camera looks straight down, as the map's code projects screen points to the
// ground at the camera's height; the tilt (overlooking) is kept as a value.
using System;
using TencentMap.CoordinateSystem;
using UnityEngine;

namespace TencentMap.API
{
    public class MapController : MonoBehaviour
    {
        const double EarthRadius = 6378137;

        /// <summary>The map camera; the controller moves its parent (the rig), the camera sits at the rig's origin.</summary>
        public Camera mapCamera;

        // The world origin is the first centre set; the centre moves within that frame.
        Coordinate origin, centre;
        bool hasOrigin;
        double zoomLevel = 16, rotation, overlooking;
        int mapStyle;
        bool buildingEnabled = true;

        public Coordinate GetCoordinate() => centre;

        public void SetCoordinate(Coordinate coordinate)
        {
            if (!hasOrigin) origin = coordinate;
            hasOrigin = true;
            centre = coordinate;
            PlaceCamera();
        }

        public double GetZoomLevel() => zoomLevel;

        public void SetZoomLevel(double level)
        {
            zoomLevel = level;
            PlaceCamera();
        }

        /// <summary>Moves the centre by world units east (x) and north (y).</summary>
        public void MoveOffset(float x, float y)
        {
            centre = ToCoordinate(ConvertCoordinateToWorld(centre) + new Vector3(x, 0, y));
            PlaceCamera();
        }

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

        public void RotateDelta(double degrees)
        {
            rotation = ((rotation + degrees) % 360 + 360) % 360;
            PlaceCamera();
        }

        public double GetRotation() => rotation;

        public void OverlookDelta(double degrees) => overlooking += degrees;

        public double GetOverlooking() => overlooking;

        public void SetBuildingEnable(bool enable) => buildingEnabled = enable;

        public void SetMapStyle(int style) => mapStyle = style;

        /// <summary>No buildings are drawn here, so there is nothing to hide.</summary>
        public void HidePartialBuilding(Coordinate coordinate, int width, int height) { }

        /// <summary>The rig looks down at the centre, turned by the rotation, from the height at which the screen
        /// height spans the zoom level's metres.</summary>
        void PlaceCamera()
        {
            if (mapCamera == null || mapCamera.transform.parent == null) return;
            var rig = mapCamera.transform.parent;
            double metres = Screen.height * 2 * Math.PI * EarthRadius / 256 / Math.Pow(2, zoomLevel);
            float distance = (float)(metres / 2 / Math.Tan(mapCamera.fieldOfView * Math.PI / 360));
            rig.rotation = Quaternion.Euler(90, (float)rotation, 0);
            rig.position = ConvertCoordinateToWorld(centre) - rig.forward * distance;
        }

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
