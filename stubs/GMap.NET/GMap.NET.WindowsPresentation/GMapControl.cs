// Stand-in for GMap.NET: map control without tile fetching.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsPresentation
{
    /// <summary>
    /// Map control that keeps its centre, zoom and base layer, and places the markers' shapes on itself
    /// by the Web-Mercator projection. No tiles are fetched: the world is drawn as a plain area with the tile grid.
    /// </summary>
    public class GMapControl : Canvas, IDisposable
    {
        private const double DragThreshold = 2.0;
        private const double CenterCrossSize = 5.0;

        private static readonly Brush _outsideBrush = CreateFrozenBrush(Color.FromRgb(0xDD, 0xDD, 0xDD));
        private static readonly Brush _worldBrush = CreateFrozenBrush(Color.FromRgb(0xF2, 0xEF, 0xE9));
        private static readonly Brush _textBrush = CreateFrozenBrush(Color.FromRgb(0x70, 0x70, 0x70));
        private static readonly Pen _tileBorderPen = CreateFrozenPen(Color.FromRgb(0xD6, 0xD2, 0xCA));

        private readonly List<GMapMarker> _attachedMarkers = new List<GMapMarker>();

        private PointLatLng _position;
        private double _zoom = 2;
        private GMapProvider _mapProvider;
        private Pen _centerCrossPen = CreateFrozenPen(Colors.Red);

        private bool _isMouseDown;
        private bool _isDragging;
        private bool _isDisposed;
        private Point _dragStartPoint;
        private Point _dragStartCenterPixel;

        public GMapControl()
        {
            Markers = new ObservableCollection<GMapMarker>();
            Markers.CollectionChanged += OnMarkersCollectionChanged;

            Background = _outsideBrush;
            ClipToBounds = true;
        }

        public event PositionChanged OnPositionChanged;

        public event MapZoomChanged OnMapZoomChanged;

        public ObservableCollection<GMapMarker> Markers { get; }

        /// <summary>
        /// The geographic point at the centre of the control.
        /// </summary>
        public PointLatLng Position
        {
            get { return _position; }
            set { SetView(value, _zoom); }
        }

        public double Zoom
        {
            get { return _zoom; }
            set { SetView(_position, ClampZoom(value)); }
        }

        public int MinZoom { get; set; } = 2;

        public int MaxZoom { get; set; } = 17;

        public GMapProvider MapProvider
        {
            get { return _mapProvider; }
            set
            {
                _mapProvider = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Folder of the tile cache. Kept only: no tiles are fetched or stored.
        /// </summary>
        public string CacheLocation { get; set; }

        public MouseButton DragButton { get; set; } = MouseButton.Right;

        public bool CanDragMap { get; set; } = true;

        /// <summary>
        /// When false, the wheel zooms only while the mouse is over the map itself, not over a marker.
        /// </summary>
        public bool IgnoreMarkerOnMouseWheel { get; set; }

        /// <summary>
        /// Kept only: there are no tiles, so there are no missing tiles to fill.
        /// </summary>
        public bool FillEmptyTiles { get; set; } = true;

        /// <summary>
        /// Pen of the cross drawn at the centre; null draws none.
        /// </summary>
        public Pen CenterCrossPen
        {
            get { return _centerCrossPen; }
            set
            {
                _centerCrossPen = value;
                InvalidateVisual();
            }
        }

        public GPoint FromLatLngToLocal(PointLatLng point)
        {
            var local = PixelToLocal(MercatorProjection.FromLatLngToPixel(point, _zoom));
            return new GPoint((long)Math.Round(local.X), (long)Math.Round(local.Y));
        }

        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            return MercatorProjection.FromPixelToLatLng(LocalToPixel(new Point(x, y)), _zoom);
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _isDisposed = true;
            EndDrag();
            Markers.CollectionChanged -= OnMarkersCollectionChanged;

            foreach (var marker in _attachedMarkers.ToList())
            {
                DetachMarker(marker);
            }
        }

        internal void UpdateMarkerLocalPosition(GMapMarker marker)
        {
            var local = FromLatLngToLocal(marker.Position);
            marker.SetLocalPosition((int)(local.X + marker.Offset.X), (int)(local.Y + marker.Offset.Y));
        }

        internal void OnMarkerShapeChanged(GMapMarker marker, UIElement oldShape)
        {
            RemoveShape(oldShape);
            AddShape(marker.Shape);
            UpdateMarkerLocalPosition(marker);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            UpdateMarkersLocalPositions();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            var width = ActualWidth;
            var height = ActualHeight;
            if (width <= 0 || height <= 0)
            {
                return;
            }

            var mapSize = MercatorProjection.GetMapSize(_zoom);
            var worldOrigin = PixelToLocal(new Point(0, 0));
            var world = new Rect(worldOrigin.X, worldOrigin.Y, mapSize, mapSize);
            var visible = Rect.Intersect(world, new Rect(0, 0, width, height));
            if (!visible.IsEmpty)
            {
                dc.DrawRectangle(_worldBrush, null, visible);
                DrawTileBorders(dc, world, visible);
            }

            if (_mapProvider != null)
            {
                var text = new FormattedText(_mapProvider.Name, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                    new Typeface("Segoe UI"), 11, _textBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                dc.DrawText(text, new Point(4, height - text.Height - 4));
            }

            if (_centerCrossPen != null)
            {
                var center = new Point(width / 2, height / 2);
                dc.DrawLine(_centerCrossPen, new Point(center.X - CenterCrossSize, center.Y), new Point(center.X + CenterCrossSize, center.Y));
                dc.DrawLine(_centerCrossPen, new Point(center.X, center.Y - CenterCrossSize), new Point(center.X, center.Y + CenterCrossSize));
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (_isDisposed || !CanDragMap || e.ChangedButton != DragButton)
            {
                return;
            }

            _isMouseDown = true;
            _dragStartPoint = e.GetPosition(this);
            _dragStartCenterPixel = MercatorProjection.FromLatLngToPixel(_position, _zoom);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!_isMouseDown)
            {
                return;
            }

            if (GetButtonState(e, DragButton) != MouseButtonState.Pressed)
            {
                EndDrag();
                return;
            }

            var delta = e.GetPosition(this) - _dragStartPoint;
            if (!_isDragging)
            {
                if (delta.Length <= DragThreshold)
                {
                    return;
                }

                _isDragging = true;
                CaptureMouse();
            }

            var centerPixel = new Point(_dragStartCenterPixel.X - delta.X, _dragStartCenterPixel.Y - delta.Y);
            SetView(MercatorProjection.FromPixelToLatLng(centerPixel, _zoom), _zoom);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.ChangedButton == DragButton)
            {
                EndDrag();
            }
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            _isDragging = false;
            _isMouseDown = false;
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            if (_isDisposed || _isDragging || (!IgnoreMarkerOnMouseWheel && !IsMouseDirectlyOver))
            {
                return;
            }

            var newZoom = ClampZoom((int)_zoom + (e.Delta > 0 ? 1 : -1));
            if (newZoom == _zoom)
            {
                return;
            }

            // The point under the mouse stays under the mouse.
            var mouse = e.GetPosition(this);
            var anchor = MercatorProjection.FromPixelToLatLng(LocalToPixel(mouse), _zoom);
            var anchorPixel = MercatorProjection.FromLatLngToPixel(anchor, newZoom);
            var centerPixel = new Point(anchorPixel.X - (mouse.X - ActualWidth / 2), anchorPixel.Y - (mouse.Y - ActualHeight / 2));

            SetView(MercatorProjection.FromPixelToLatLng(centerPixel, newZoom), newZoom);
            e.Handled = true;
        }

        private void SetView(PointLatLng position, double zoom)
        {
            var isPositionChanged = position != _position;
            var isZoomChanged = zoom != _zoom;
            if (!isPositionChanged && !isZoomChanged)
            {
                return;
            }

            _position = position;
            _zoom = zoom;

            UpdateMarkersLocalPositions();
            InvalidateVisual();

            if (isPositionChanged)
            {
                OnPositionChanged?.Invoke(_position);
            }

            if (isZoomChanged)
            {
                OnMapZoomChanged?.Invoke();
            }
        }

        private double ClampZoom(double zoom)
        {
            return Math.Min(Math.Max(zoom, MinZoom), MaxZoom);
        }

        private Point LocalToPixel(Point local)
        {
            var centerPixel = MercatorProjection.FromLatLngToPixel(_position, _zoom);
            return new Point(centerPixel.X + local.X - ActualWidth / 2, centerPixel.Y + local.Y - ActualHeight / 2);
        }

        private Point PixelToLocal(Point pixel)
        {
            var centerPixel = MercatorProjection.FromLatLngToPixel(_position, _zoom);
            return new Point(pixel.X - centerPixel.X + ActualWidth / 2, pixel.Y - centerPixel.Y + ActualHeight / 2);
        }

        private void EndDrag()
        {
            _isMouseDown = false;
            if (_isDragging)
            {
                _isDragging = false;
                ReleaseMouseCapture();
            }
        }

        private void UpdateMarkersLocalPositions()
        {
            foreach (var marker in _attachedMarkers)
            {
                UpdateMarkerLocalPosition(marker);
            }
        }

        private void OnMarkersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => OnMarkersCollectionChanged(sender, e));
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var marker in _attachedMarkers.ToList())
                {
                    DetachMarker(marker);
                }

                foreach (var marker in Markers)
                {
                    AttachMarker(marker);
                }

                return;
            }

            if (e.OldItems != null)
            {
                foreach (GMapMarker marker in e.OldItems)
                {
                    if (!Markers.Contains(marker))
                    {
                        DetachMarker(marker);
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (GMapMarker marker in e.NewItems)
                {
                    AttachMarker(marker);
                }
            }
        }

        private void AttachMarker(GMapMarker marker)
        {
            if (marker == null || ReferenceEquals(marker.Map, this))
            {
                return;
            }

            marker.Map = this;
            _attachedMarkers.Add(marker);
            AddShape(marker.Shape);
            UpdateMarkerLocalPosition(marker);
        }

        private void DetachMarker(GMapMarker marker)
        {
            if (marker == null || !ReferenceEquals(marker.Map, this))
            {
                return;
            }

            marker.Map = null;
            var index = _attachedMarkers.FindIndex(m => ReferenceEquals(m, marker));
            if (index >= 0)
            {
                _attachedMarkers.RemoveAt(index);
            }

            RemoveShape(marker.Shape);
        }

        private void AddShape(UIElement shape)
        {
            if (shape == null)
            {
                return;
            }

            // A reused view may still sit in a panel (here or elsewhere): an element has one parent.
            if (VisualTreeHelper.GetParent(shape) is Panel parent)
            {
                parent.Children.Remove(shape);
            }

            Children.Add(shape);
        }

        private void RemoveShape(UIElement shape)
        {
            if (shape == null || _attachedMarkers.Any(m => ReferenceEquals(m.Shape, shape)))
            {
                return;
            }

            Children.Remove(shape);
        }

        private static void DrawTileBorders(DrawingContext dc, Rect world, Rect visible)
        {
            var tileCount = Math.Pow(2, Math.Floor(Math.Log(world.Width / MercatorProjection.TileSize, 2)));
            var step = world.Width / Math.Max(tileCount, 1);

            var firstX = world.X + Math.Ceiling((visible.Left - world.X) / step) * step;
            for (var x = firstX; x <= visible.Right; x += step)
            {
                dc.DrawLine(_tileBorderPen, new Point(x, visible.Top), new Point(x, visible.Bottom));
            }

            var firstY = world.Y + Math.Ceiling((visible.Top - world.Y) / step) * step;
            for (var y = firstY; y <= visible.Bottom; y += step)
            {
                dc.DrawLine(_tileBorderPen, new Point(visible.Left, y), new Point(visible.Right, y));
            }
        }

        private static MouseButtonState GetButtonState(MouseEventArgs e, MouseButton button)
        {
            switch (button)
            {
                case MouseButton.Left:
                    return e.LeftButton;
                case MouseButton.Right:
                    return e.RightButton;
                case MouseButton.Middle:
                    return e.MiddleButton;
                case MouseButton.XButton1:
                    return e.XButton1;
                default:
                    return e.XButton2;
            }
        }

        private static Brush CreateFrozenBrush(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }

        private static Pen CreateFrozenPen(Color color)
        {
            var pen = new Pen(CreateFrozenBrush(color), 1);
            pen.Freeze();
            return pen;
        }
    }
}
