// Stand-in for GMap.NET: map control without tile fetching.
using System;
using System.Windows;

namespace GMap.NET.WindowsPresentation
{
    /// <summary>
    /// Web-Mercator: the world is a square of 256 * 2^zoom pixels, (0, 0) at 85.05°N 180°W.
    /// </summary>
    internal static class MercatorProjection
    {
        public const int TileSize = 256;

        private const double MinLatitude = -85.05112878;
        private const double MaxLatitude = 85.05112878;
        private const double MinLongitude = -180;
        private const double MaxLongitude = 180;

        public static double GetMapSize(double zoom)
        {
            return TileSize * Math.Pow(2, zoom);
        }

        public static Point FromLatLngToPixel(PointLatLng point, double zoom)
        {
            var lat = Clip(point.Lat, MinLatitude, MaxLatitude);
            var lng = Clip(point.Lng, MinLongitude, MaxLongitude);

            var x = (lng + 180) / 360;
            var sinLat = Math.Sin(lat * Math.PI / 180);
            var y = 0.5 - Math.Log((1 + sinLat) / (1 - sinLat)) / (4 * Math.PI);

            var mapSize = GetMapSize(zoom);
            return new Point(x * mapSize, y * mapSize);
        }

        public static PointLatLng FromPixelToLatLng(Point pixel, double zoom)
        {
            var mapSize = GetMapSize(zoom);
            var x = Clip(pixel.X, 0, mapSize) / mapSize - 0.5;
            var y = 0.5 - Clip(pixel.Y, 0, mapSize) / mapSize;

            var lat = 90 - 360 * Math.Atan(Math.Exp(-y * 2 * Math.PI)) / Math.PI;
            var lng = 360 * x;
            return new PointLatLng(lat, lng);
        }

        private static double Clip(double value, double min, double max)
        {
            return Math.Min(Math.Max(value, min), max);
        }
    }
}
