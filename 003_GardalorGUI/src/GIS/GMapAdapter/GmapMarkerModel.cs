/*
 * Ties a GMap.NET marker to the BaseObjectModel it shows, and copies the marker's pixel position
 * into that model on request.
 */
using System.Windows;
using Gardalor.GUI.Gis.Events;
using GMap.NET;
using GMap.NET.WindowsPresentation;

namespace Gardalor.GUI.Gis.GMapAdapter
{
    public class GmapMarkerModel : GMapMarker
    {
        public BaseObjectModel BaseObjectModel { get; }


        public GmapMarkerModel(PointLatLng pos, BaseObjectModel baseObjectModel)
            : base(pos)
        {
            BaseObjectModel = baseObjectModel;
        }

        public void UpdateModelLocalPosition()
        {
            // GmapAdapter.ForceUpdateMarkersModelPosition calls this for every marker.
            BaseObjectModel.LocalPosition = new Point(LocalPositionX, LocalPositionY);
        }
    }
}
