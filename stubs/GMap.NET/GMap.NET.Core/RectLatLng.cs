// Stand-in for GMap.NET: map control without tile fetching.
using System.Globalization;

namespace GMap.NET
{
    /// <summary>
    /// Lat/Lng is the top-left corner; the rectangle spans WidthLng to the east and HeightLat to the south.
    /// </summary>
    public struct RectLatLng
    {
        public RectLatLng(double lat, double lng, double widthLng, double heightLat)
        {
            Lat = lat;
            Lng = lng;
            WidthLng = widthLng;
            HeightLat = heightLat;
        }

        public double Lat { get; set; }

        public double Lng { get; set; }

        public double WidthLng { get; set; }

        public double HeightLat { get; set; }

        public double Left => Lng;

        public double Top => Lat;

        public double Right => Lng + WidthLng;

        public double Bottom => Lat - HeightLat;

        public bool Contains(double lat, double lng)
        {
            return Lng <= lng && lng < Lng + WidthLng && Lat >= lat && lat > Lat - HeightLat;
        }

        public bool Contains(PointLatLng point)
        {
            return Contains(point.Lat, point.Lng);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{Lat={0}, Lng={1}, WidthLng={2}, HeightLat={3}}}", Lat, Lng, WidthLng, HeightLat);
        }
    }
}
