/*
 * Adds right-button rubber-band selection to the GIS view. A right press records the start point
 * in DragSelectionCanvas coordinates and captures the mouse. Once the pointer moves beyond
 * DragThreshold, the selection is cleared unless Ctrl was held at press, and the rectangle then
 * follows the pointer while its corners are also kept as latitude and longitude. On right release
 * the canvas is hidden and that geographic box goes to GmapAdapter.SelectObjectsInRect; a press
 * with any other button clears the selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gardalor.GUI.Gis.MainView;
using GMap.NET.WindowsPresentation;

namespace Gardalor.GUI.Gis.GMapAdapter
{
    public class GisRectangleCamerasSelector: IDisposable
    {
        /// <summary>
        /// Movement must strictly exceed this distance; from (0,0), the point (3,4) is exactly 5
        /// and does not start a drag, but (4,4) at about 5.66 does.
        /// </summary>
        const double DragThreshold = 5.0;//пиксели

        const MouseButton SelectionMouseButton = MouseButton.Right;

        private readonly GisView _gisView;
        private readonly GmapAdapter _gmapAdapter;

        private readonly GMapControl _gMapControl;
        private readonly Canvas _dragSelectionCanvas;
        private readonly Border _dragSelectionRect;

        /// <summary>
        /// Both corners are recomputed on every UpdateDragSelectionRect, and ApplyDragSelectionRect
        /// reads the last values.
        /// </summary>
        private GMap.NET.PointLatLng _firstPointLatLng;
        private GMap.NET.PointLatLng _secondPointLatLng;

        private bool _isDraggingSelectionRect;
        private bool _isSelectionMouseButtonDown;
        /// <summary>
        /// Set only when Ctrl is down at the right press and cleared at release; pressing Ctrl
        /// later during the drag has no effect.
        /// </summary>
        private bool _isCtrlKeyPressed;

        private Point _startMouseDownPoint;

        public GisRectangleCamerasSelector(GisView gisView, GmapAdapter gmapAdapter)
        {
            _gisView = gisView;
            _gmapAdapter = gmapAdapter;

            _gMapControl = gisView.GMapControl;
            _dragSelectionCanvas = gisView.DragSelectionCanvas;
            _dragSelectionRect = gisView.DragSelectionRect;

            _gisView.MouseMove += GisViewOnMouseMove;
            _gisView.MouseUp += GisViewOnMouseUp;
            _gisView.MouseDown += GisViewOnMouseDown;
        }

        public void Dispose()
        {
            _gisView.MouseMove -= GisViewOnMouseMove;
            _gisView.MouseUp -= GisViewOnMouseUp;
            _gisView.MouseDown -= GisViewOnMouseDown;
        }


        private void GisViewOnMouseMove(object sender, MouseEventArgs e)
        {
            if (_isDraggingSelectionRect)
            {
                var currentPoint = e.GetPosition(_dragSelectionCanvas);
                UpdateDragSelectionRect(_startMouseDownPoint, currentPoint);
                // Marking the move as handled keeps the drag from being treated as unhandled by
                // later handlers on the route.
                e.Handled = true;
                return;
            }

            if(_isSelectionMouseButtonDown)
            {
                var currentPoint = e.GetPosition(_dragSelectionCanvas);
                var distance = (currentPoint - _startMouseDownPoint).Length;

                // When the threshold is passed, selection starts; until then, the move is still
                // marked handled while the button is held.
                var needStartDraggingRect = Math.Abs(distance) > DragThreshold;
                if (needStartDraggingRect)
                {
                    if (!_isCtrlKeyPressed)
                    {
                        _gmapAdapter.ClearSelection();
                    }
                    _isDraggingSelectionRect = true;
                    InitDragSelectionRect(_startMouseDownPoint, currentPoint);
                }

                e.Handled = true;
            }
        }

        private void GisViewOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var selectionButtonDown = e.ChangedButton == SelectionMouseButton; 
            if (!selectionButtonDown)
            {
                // Any other button, including the left button that pans the map, clears the
                // selection and starts no rectangle.
                _gmapAdapter.ClearSelection();
                return;
            }

            var isCtrlKeyDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            if(isCtrlKeyDown)
            {
                _isCtrlKeyPressed = true;
            }

            _isSelectionMouseButtonDown = true;
            _startMouseDownPoint = e.GetPosition(_dragSelectionCanvas);
            // Capture keeps MouseMove and MouseUp coming to the view even after the pointer leaves
            // it during a drag.
            _gisView.CaptureMouse();
        }

        private void GisViewOnMouseUp(object sender, MouseButtonEventArgs e)
        {
            var selectionButtonUp = e.ChangedButton == SelectionMouseButton;
            if(!selectionButtonUp)
            {
                return;
            }

            // A right click without a drag skips ApplyDragSelectionRect, so the current selection
            // is kept.
            if (_isDraggingSelectionRect)
            {
                _isDraggingSelectionRect = false;
                ApplyDragSelectionRect();
            }

            if (_isSelectionMouseButtonDown)
            {
                _isCtrlKeyPressed = false;
                _isSelectionMouseButtonDown = false;
                _gisView.ReleaseMouseCapture();
            }
        }

        // Выделение объектов
        private void InitDragSelectionRect(Point point1, Point point2)
        {
            _dragSelectionCanvas.Visibility = Visibility.Visible;
            UpdateDragSelectionRect(point1, point2);
        }

        private void UpdateDragSelectionRect(Point point1, Point point2)
        {
            // Pixels are converted with the map's current view and truncated to integers.
            _firstPointLatLng = _gMapControl.FromLocalToLatLng((int)point1.X, (int)point1.Y);
            _secondPointLatLng = _gMapControl.FromLocalToLatLng((int)point2.X, (int)point2.Y);

            // For example, corners (100,40) and (60,90) give left 60, top 40, width 40, height 50.
            var left = Math.Min(point1.X, point2.X);
            var top = Math.Min(point1.Y, point2.Y);
            var width = Math.Abs(point1.X - point2.X);
            var height = Math.Abs(point1.Y - point2.Y);

            Canvas.SetLeft(_dragSelectionRect, left);
            Canvas.SetTop(_dragSelectionRect, top);
            _dragSelectionRect.Width = width;
            _dragSelectionRect.Height = height;
        }

        private void ApplyDragSelectionRect()
        {
            _dragSelectionCanvas.Visibility = Visibility.Hidden;

            // Corners at (lat 50, lng 10) and (lat 48, lng 14) give left 10, top 50, right 14,
            // bottom 48, so width is 4 and height is 2.
            var left = Math.Min(_firstPointLatLng.Lng, _secondPointLatLng.Lng);
            var top = Math.Max(_firstPointLatLng.Lat, _secondPointLatLng.Lat);
            var right = Math.Max(_firstPointLatLng.Lng, _secondPointLatLng.Lng);
            var bottom = Math.Min(_firstPointLatLng.Lat, _secondPointLatLng.Lat);

            var width = right - left;
            var height = top - bottom;

            // RectLatLng takes the top-left latitude and longitude, then the width in longitude
            // and the height in latitude.
            var rect = new GMap.NET.RectLatLng(top, left, width, height);
            _gmapAdapter.SelectObjectsInRect(rect);
        }


    }
}
