using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Gardalor.Gis;
using Gardalor.GUI.Gis.Events;
using Gardalor.GUI.Gis.UIServices.Factory;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;

namespace Gardalor.GUI.Gis.GMapAdapter
{
    public interface IGMapAdapter : IDisposable
    {
        event EventHandler<CameraDropedEventArgs> CameraDroped;

        event EventHandler<IoDropedEventArgs> IoDroped;

        event EventHandler<WorldPoint> PositionChanged;

        event EventHandler<double> ZoomChanged;

        event EventHandler<MouseButtonEventArgs> MouseUp;

        event EventHandler<MouseButtonEventArgs> MouseDown;

        GMapControl GMapControl { get; }

        double Zoom { get; set; }

        bool CanDragMap { get; set; }

        WorldPoint WorldPosition { get; set; }

        void SetWorldPosition(double latitude, double longitude);

        void PlaceObjectOnMapAsGlobal(GmapUiItem gmapUiItem);

        void FindAndRelocateByWorldPosition(BaseObjectModel baseObjectModel, WorldPoint worldPoint);

        void FindAndRelocateByLocalPosition(BaseObjectModel baseObjectModel, Point newLocalPosition);

        void ForceUpdateMarkersModelPosition();

        void RemoveMarkers(IReadOnlyCollection<BaseObjectModel> baseObjectModels);

        void SetDefaultPosition();

        void SetDefaultZoom();

        void RemoveMarker(BaseObjectModel objectToRemove);

        void ClearObjects();

        void SetMapProvider(GMapProvider gMapProvider);

        WorldPoint CalculateWorldPosition(Point localPoint);

        Point CalculateLocalPoint(WorldPoint worldPoint);

        void SelectObjectsInRect(RectLatLng rect);

        void ClearSelection();

        void ClearClickedFlags();
    }
}
