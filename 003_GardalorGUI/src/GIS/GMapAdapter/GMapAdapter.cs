/*
 * Wraps the GMap.NET WPF map control taken from the GIS view. The constructor sets the zoom range,
 * start position, tile provider, label language and tile cache folder, then subscribes to control
 * events. Each object is shown as a GmapMarkerModel marker that holds its BaseObjectModel, and the
 * relocate, remove, select and flag-reset methods find markers by scanning the control's Markers
 * collection. Position, zoom, mouse and drop events from the control are raised again as this
 * adapter's own events, and dropped tree items become camera or IO drop events that carry the drop
 * point. Drop handling and rectangle selection are wired only when the permissions provider allows
 * them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardalor.GUI.Gis.ChannelsSelector.Io;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.Events;
using Gardalor.GUI.Gis.UIServices.Factory;
using Gardalor.Gis;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using Localization;
using GMaps = GMap.NET.Singleton<GMap.NET.GMaps>;

using GUISDK.Controls.Trees.ViewModels.Gis;
using GUISDK.DragAndDrop;
using WorldPoint = Gardalor.Gis.WorldPoint;
using Gardalor.GUI.Gis.MainView;

namespace Gardalor.GUI.Gis.GMapAdapter
{
    public sealed class GmapAdapter : IDisposable, IGMapAdapter, IPositionService
    {
        /// <summary>
        /// Raised when a DragAndDropableItem is dropped on the map; the args carry the item's Id as
        /// ChannelId and the drop point in map-control pixels.
        /// </summary>
        public event EventHandler<CameraDropedEventArgs> CameraDroped;
        
        /// <summary>
        /// Raised when an IoDragAndDropableItem is dropped; the args copy channel, IO type, name,
        /// number and object id from the item's tree content, plus the local drop point.
        /// </summary>
        public event EventHandler<IoDropedEventArgs> IoDroped;

        /// <summary>
        /// Raised with the new map centre, converted to WorldPoint, each time the control reports a
        /// position change.
        /// </summary>
        public event EventHandler<WorldPoint> PositionChanged;
        public event EventHandler<double> ZoomChanged;

        /// <summary>
        /// Mouse events from the control are raised again with this adapter as sender; on
        /// MouseDown, every object's clicked flag is reset before subscribers run.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> MouseUp;
        public event EventHandler<MouseButtonEventArgs> MouseDown;

        /// <summary>
        /// Null unless client actions were enabled at construction, which is why Dispose uses a
        /// null-conditional call.
        /// </summary>
        private readonly GisRectangleCamerasSelector _gisRectangleCamerasSelector;

        /// <summary>
        /// Карта
        /// </summary>
        public GMapControl GMapControl { get; }


        /// <summary>
        /// Приближение карты
        /// </summary>
        public double Zoom
        {
            get { return GMapControl.Zoom; }
            set { GMapControl.Zoom = value; }
        }


        /// <summary>
        /// Возможность сдвигать карту
        /// </summary>
        public bool CanDragMap
        {
            get { return GMapControl.CanDragMap; }
            set { GMapControl.CanDragMap = value; }
        }


        /// <summary>
        /// Положение центра карты
        /// </summary>
        public WorldPoint WorldPosition
        {
            get
            {
                // Builds a new WorldPoint on every read, so changing the returned value does not
                // move the map; assign the property to pan.
                return new WorldPoint(GMapControl.Position.Lat, GMapControl.Position.Lng);
            }
            set
            {
                GMapControl.Position = new PointLatLng(value.Latitude, value.Longtitude);
            }
        }

        public GmapAdapter(GisView gisView, IContentPermissionsProvider contentPermissionsProvider)
        {
            var cultureInfoToLanguageTypeConverter = new CultureInfoToLanguageTypeConverter();

            GMapControl = gisView.GMapControl;
            // The left button pans the map, which leaves the right button free for rectangle
            // selection in GisRectangleCamerasSelector.
            GMapControl.DragButton = System.Windows.Input.MouseButton.Left;

            GMapControl.IgnoreMarkerOnMouseWheel = true;

            GMapControl.AllowDrop = true;

            GMapControl.MinZoom = 2;
            GMapControl.MaxZoom = 18;
            // The start zoom of 3 lies inside the 2 to 18 range set just above; SetDefaultZoom
            // uses the same value.
            GMapControl.Zoom = 3;

            GMapControl.FillEmptyTiles = true;

            GMapControl.CenterCrossPen = null;

            // Same start coordinates as SetDefaultPosition, so change them together.
            GMapControl.Position = new PointLatLng(57.6235941, 56.8851324);
            // In ServerAndCache mode, tiles are taken from the local cache when present and
            // otherwise downloaded and then cached.
            GMaps.Instance.Mode = AccessMode.ServerAndCache;
            // The map label language is taken from the current localization language only once,
            // here in the constructor.
            GMapProvider.Language = cultureInfoToLanguageTypeConverter.Convert(LocalizationManager.Instance.CurrentLanguage);

            GMapControl.MapProvider = OpenStreetMapProvider.Instance;

            // Tiles are cached in a "Gis" subfolder of the application data path.
            GMapControl.CacheLocation = Path.Combine(PathTools.GetAppDataPath(), "Gis");

            // AllowDrop is always true, but drops raise CameraDroped or IoDroped only when
            // configuration actions are enabled.
            if (contentPermissionsProvider.IsConfigurationActionsEnabled)
            {
                GMapControl.Drop += OnGMapControlDrop;
            }

            GMapControl.OnPositionChanged += GMapControlOnOnPositionChanged;
            GMapControl.OnMapZoomChanged += GMapControlOnOnMapZoomChanged;

            GMapControl.MouseUp += GMapControlOnOnMouseUp;
            GMapControl.MouseDown += GMapControlOnOnMouseDown;

            if(contentPermissionsProvider.IsClientActionsEnabled)
            {
                _gisRectangleCamerasSelector = new GisRectangleCamerasSelector(gisView, this);
            }
        }

        public void SetWorldPosition(double latitude, double longitude)
        {
            GMapControl.Position = new PointLatLng(latitude, longitude);
        }

        /// <summary>
        /// Places the marker at the object's GlobalPosition, uses its FrameworkElement as the
        /// visual and LocalOffset as the offset. Existing markers are not checked, so calling this
        /// twice for one object adds two markers.
        /// </summary>
        public void PlaceObjectOnMapAsGlobal(GmapUiItem gmapUiItem)
        {
            var worldPoint = gmapUiItem.BaseObjectModel.GlobalPosition;
            var markerModel = new GmapMarkerModel(new PointLatLng(worldPoint.Latitude, worldPoint.Longtitude), gmapUiItem.BaseObjectModel)
            {
                Shape = gmapUiItem.FrameworkElement,
                Offset = gmapUiItem.LocalOffset
            };

            GMapControl.Markers.Add(markerModel);
        }

        public void FindAndRelocateByWorldPosition(BaseObjectModel baseObjectModel, WorldPoint worldPoint)
        {
            RelocateMarker(baseObjectModel, worldPoint);
        }

        public void FindAndRelocateByLocalPosition(BaseObjectModel baseObjectModel, Point newLocalPosition)
        {
            // The pixel point is converted with the current pan and zoom, so the same local point
            // gives a different world position after the view moves.
            var newWorldPosition = CalculateWorldPosition(newLocalPosition);
            RelocateMarker(baseObjectModel, newWorldPosition);
        }

        /// <summary>
        /// Перемещение маркеров при перетаскивании карты с зажатой лкм
        /// </summary>
        public void ForceUpdateMarkersModelPosition()
        {
            // Every marker must be a GmapMarkerModel, because Cast throws InvalidCastException on
            // any other type; this holds for every scan of Markers in this class.
            var markersArray = GMapControl.Markers.Cast<GmapMarkerModel>().ToList();
            foreach (var marker in markersArray)
            {
                marker.UpdateModelLocalPosition();
            }
        }

        public void RemoveMarkers(IReadOnlyCollection<BaseObjectModel> baseObjectModels)
        {
            var markersToRemove = new List<GmapMarkerModel>();
            foreach (var obj in GMapControl.Markers.Cast<GmapMarkerModel>()) 
            {
                // Markers are matched by the model's id through EqualsId, so a different model
                // instance with the same id also matches.
                if (baseObjectModels.Any(t => t.EqualsId(obj.BaseObjectModel.GetId())))
                {
                    // Нельзя делать прямо тут GMapControl.Markers.Remove, тк оно переопределяет Equals, из-за чего можно удалить
                    // не то, что нужно.
                    markersToRemove.Add(obj);
                }
            }

            // Removal happens in a second pass, because removing inside the first foreach would
            // change the collection while it is being enumerated.
            foreach (var gMapMarkerModel in markersToRemove)
            {
                GMapControl.Markers.Remove(gMapMarkerModel);
            }
        }

        private void RelocateMarker(BaseObjectModel baseObjectModel, WorldPoint newWorldPosition)
        {
            // Unlike the removal methods, this matches with BaseObjectModel.Equals. It does
            // nothing when no marker matches, and only the first match is moved.
            var array = GMapControl.Markers.Cast<GmapMarkerModel>().ToList();
            if (!array.Any((m) => m.BaseObjectModel.Equals(baseObjectModel)))
            {
                return;
            }
            var oldMarker = array.First((m) => m.BaseObjectModel.Equals(baseObjectModel));
            oldMarker.Position = new PointLatLng(newWorldPosition.Latitude, newWorldPosition.Longtitude);
        }

        public void SetDefaultPosition()
        {
            GMapControl.Position = new PointLatLng(57.6235941, 56.8851324);
        }

        public void SetDefaultZoom()
        {
            GMapControl.Zoom = 3;
        }

        public void RemoveMarker(BaseObjectModel objectToRemove)
        {
            // Only the first marker whose model id matches is removed; if no marker matches, the
            // method returns without changes.
            GMapMarker markerToRemove = null;

            foreach(var marker in GMapControl.Markers.Cast<GmapMarkerModel>())
            {
                if(marker.BaseObjectModel.EqualsId(objectToRemove.GetId()))
                {
                    markerToRemove = marker;
                    break;
                }
            }

            if(markerToRemove == null)
            {
                return;
            }

            GMapControl.Markers.Remove(markerToRemove);
        }


        public void ClearObjects()
        {
            // Only markers are removed; flags such as IsSelected stay as they are on the
            // BaseObjectModel instances.
            GMapControl.Markers.Clear();
        }

        public void SetMapProvider(GMapProvider gMapProvider)
        {
            GMapControl.MapProvider = gMapProvider;
        }

        private void OnCameraDroped(CameraDropedEventArgs dropedEventArgs)
        {
            CameraDroped?.Invoke(this, dropedEventArgs);
        }

        private void OnPositionChanged(WorldPoint worldPoint)
        {
            PositionChanged?.Invoke(this, worldPoint);
        }

        private void OnZoomChanged(double zoom)
        {
            ZoomChanged?.Invoke(this, zoom);
        }

        private void GMapControlOnOnMapZoomChanged()
        {
            // The zoom is read back from the control, because this control event passes no value.
            OnZoomChanged(GMapControl.Zoom);
        }

        private void GMapControlOnOnPositionChanged(PointLatLng point)
        { 
            var worldPoint = new WorldPoint(point.Lat, point.Lng);
            OnPositionChanged(worldPoint);
        }

        private void GMapControlOnOnMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs args)
        {
            MouseUp?.Invoke(this, args);
        }

        private void GMapControlOnOnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs args)
        {
            // The flags are reset before MouseDown is raised, so subscribers see the state as it
            // is after the reset.
            ClearClickedFlags();
            MouseDown?.Invoke(this, args);
        }

        private void OnGMapControlDrop(object sender, DragEventArgs dragEventArgs)
        {
            // The drop point is taken relative to GMapControl, which matches the local coordinates
            // that CalculateWorldPosition expects.
            var point = dragEventArgs.GetPosition(GMapControl);

            var droppedObject = dragEventArgs.Data.GetData(typeof(DragAndDropableItem));
            if (droppedObject != null)
            {
                OnElementDroped((DragAndDropableItem)droppedObject, point);
            }

            // Both payload types are checked separately, so data that carries both raises both
            // events.
            droppedObject = dragEventArgs.Data.GetData(typeof(IoDragAndDropableItem));
            if (droppedObject == null)
            {
                return;
            }
            var ioTreeViewModelContent = ((IoDragAndDropableItem)droppedObject).IoTreeViewModelContent;
            OnElementDroped((IoTreeViewModelContent)ioTreeViewModelContent, point);
        }

        private void OnElementDroped(DragAndDropableItem dragAndDropableItem, Point localPoint)
        {
            var channelId = dragAndDropableItem.Id;
            var cameraDropedEventArgs = new CameraDropedEventArgs
            {
                ChannelId = channelId,
                LocalPosition = localPoint
            };

            OnCameraDroped(cameraDropedEventArgs);
        }

        private void OnElementDroped(IoTreeViewModelContent ioTreeViewModelContent, Point localPoint)
        {
            var ioDropedEventArgs = new IoDropedEventArgs
            {
                ChannelId = ioTreeViewModelContent.ChannelId,
                LocalPosition = localPoint,
                IoType = ioTreeViewModelContent.IoType,
                Name = ioTreeViewModelContent.Name,
                IoNumber = ioTreeViewModelContent.IoNumber,
                Id = ioTreeViewModelContent.ObjectId
            };

            OnIoDroped(ioDropedEventArgs);
        }

        public WorldPoint CalculateWorldPosition(Point localPoint)
        {
            // FromLocalToLatLng takes integers, so fractional pixels are cut off; for example,
            // (10.9, 5.2) is converted as (10, 5).
            var pointLatLng = GMapControl.FromLocalToLatLng((int)localPoint.X, (int)localPoint.Y);
            return new WorldPoint(pointLatLng.Lat, pointLatLng.Lng);
        }

        public Point CalculateLocalPoint(WorldPoint worldPoint)
        {
            var pointLatLng = new PointLatLng(worldPoint.Latitude, worldPoint.Longtitude);
            // The result is in control pixels and can lie outside the visible area when the point
            // is off screen.
            var localPoint = GMapControl.FromLatLngToLocal(pointLatLng);
            return new Point(localPoint.X, localPoint.Y);
        }

        // Выделение объектов
        public void SelectObjectsInRect(RectLatLng rect)
        {
            // Selection is only ever added here, never removed, so Ctrl-additive selection depends
            // on the caller choosing whether to call ClearSelection first.
            foreach (var marker in GMapControl.Markers.Cast<GmapMarkerModel>())
            {
                var markerPoint = new PointLatLng(marker.Position.Lat, marker.Position.Lng);
                if (rect.Contains(markerPoint))
                {
                    marker.BaseObjectModel.IsSelected = true;
                }
            }
        }

        public void ClearSelection()
        {
            foreach (var marker in GMapControl.Markers.Cast<GmapMarkerModel>())
            {
                if(marker.BaseObjectModel.IsSelected)
                {
                    marker.BaseObjectModel.IsSelected = false;
                }
            }
        }

        public void ClearClickedFlags()
        {
            // Called from the control's MouseDown handler and public for other callers; only
            // models whose flag is set are changed.
            foreach (var marker in GMapControl.Markers.Cast<GmapMarkerModel>())
            {
                if (marker.BaseObjectModel.IsButtonClickedFlag)
                {
                    marker.BaseObjectModel.SetIsButtonClickedFlag(false);
                }
            }
        }

        private void OnIoDroped(IoDropedEventArgs e)
        {
            IoDroped?.Invoke(this, e);
        }

        public void Dispose()
        {
            // Handlers are detached before the control is disposed; the control came from the GIS
            // view, and disposing it here ends its use there too.
            GMapControl.Drop -= OnGMapControlDrop;
            GMapControl.OnPositionChanged -= GMapControlOnOnPositionChanged;
            GMapControl.OnMapZoomChanged -= GMapControlOnOnMapZoomChanged;
            GMapControl.MouseUp -= GMapControlOnOnMouseUp;
            GMapControl.MouseDown -= GMapControlOnOnMouseDown;

            GMapControl.Dispose();
            _gisRectangleCamerasSelector?.Dispose();
        }
    }
}
