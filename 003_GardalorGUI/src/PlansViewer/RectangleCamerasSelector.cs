/*
 * Lets the user drag a rectangle over the plan canvas while Shift is held and selects each camera
 * whose centre falls inside it. The constructor hooks mouse events on the plan viewer and key
 * events on its window, and Dispose unhooks them. Mouse down records the start point and captures
 * the mouse only with Shift pressed. Mouse move starts the drag after DragThreshold units of
 * travel while capture is held. Mouse up removes the rectangle and applies it. A click without
 * Shift and without movement clears the selection instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Gardalor.GUI.PlansViewer
{
    internal class RectangleCamerasSelector : IDisposable
    {
        /// <summary>
        /// Minimum pointer travel, in canvas units, before a press counts as a drag.
        /// </summary>
        private const double DragThreshold = 5;
        private readonly Window _window;
        private readonly PlanViewer _planViewerControl;
        private readonly Canvas _dragSelectionCanvas;
        private readonly Border _dragSelectionRect;

        /// <summary>
        /// True only while the rectangle is on the canvas; mouse up resets it and removes the
        /// rectangle.
        /// </summary>
        private bool _isDraggingSelectionRect;
        private Point _startMouseDownPoint;
        private bool _isMouseLeftButtonDown;
        private bool _isMouseMoved;

        public RectangleCamerasSelector(PlanViewer planViewerControl)
        {
            _planViewerControl = planViewerControl;
            _dragSelectionCanvas = planViewerControl.PlanElementsCanvas;
            // A single Border is reused for every drag: added to the canvas when a drag starts and
            // removed when it ends.
            _dragSelectionRect = new Border
            {
                BorderBrush = Brushes.Blue,
                BorderThickness = new Thickness(1),
                Background = Brushes.LightBlue,
                CornerRadius = new CornerRadius(1),
                Opacity = 0.5
            };

            _planViewerControl.MouseMove += PlanViewerControlOnMouseMove;
            _planViewerControl.MouseLeftButtonUp += PlanViewerControlOnMouseUp;
            _planViewerControl.MouseLeftButtonDown += PlanViewerControlOnMouseDown;

            // Shift tracking needs the window's key events; if the control has no window yet, none
            // are attached and IsShiftKeyPressed stays false.
            _window = Window.GetWindow(_planViewerControl);
            if (_window == null)
                return;
            _window.KeyDown += PlanViewerOnKeyDown;
            _window.KeyUp += PlanViewerOnKeyUp;
        }

        public bool IsShiftKeyPressed { get; private set; }

        public void Dispose()
        {
            _planViewerControl.MouseMove -= PlanViewerControlOnMouseMove;
            _planViewerControl.MouseLeftButtonUp -= PlanViewerControlOnMouseUp;
            _planViewerControl.MouseLeftButtonDown -= PlanViewerControlOnMouseDown;
            if (_window == null)
                return;
            _window.KeyDown -= PlanViewerOnKeyDown;
            _window.KeyUp -= PlanViewerOnKeyUp;
        }

        private void PlanViewerOnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                IsShiftKeyPressed = false;
        }

        private void PlanViewerOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                IsShiftKeyPressed = true;
        }

        private void PlanViewerControlOnMouseMove(object sender, MouseEventArgs e)
        {
            if (!_isMouseLeftButtonDown)
                return;

            var currentMousePoint = e.GetPosition(_dragSelectionCanvas);
            if (_isDraggingSelectionRect)
            {
                UpdateDragSelectionRect(_startMouseDownPoint, currentMousePoint);
                e.Handled = true;
            }
            else
            {
                // Nothing is drawn until the pointer moves far enough: from (10,10), a move to
                // (13,14) has length 5 and qualifies.
                if (Math.Abs((currentMousePoint - _startMouseDownPoint).Length) >= DragThreshold)
                {
                    _isMouseMoved = true;

                    // Capture is only taken on mouse down when Shift is pressed, so without Shift
                    // the movement just marks the gesture as moved.
                    if (_planViewerControl.IsMouseCaptured)
                    {
                        _isDraggingSelectionRect = true;
                        InitDragSelectionRect(_startMouseDownPoint, currentMousePoint);
                        e.Handled = true;
                    }
                }
            }
        }

        private void PlanViewerControlOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            _isMouseLeftButtonDown = true;
            _isMouseMoved = false;
            // Without Shift the start point is not recorded and the event stays unhandled for
            // other handlers.
            if (!IsShiftKeyPressed)
                return;
            _startMouseDownPoint = e.GetPosition(_dragSelectionCanvas);
            _planViewerControl.CaptureMouse();
            e.Handled = true;
        }

        private void PlanViewerControlOnMouseUp(object sender, MouseButtonEventArgs e)
        {
            _isMouseLeftButtonDown = false;
            _planViewerControl.ReleaseMouseCapture();
            // A click without Shift that stayed under the threshold clears the selection, if mouse
            // selection of cameras is allowed.
            if (!_isMouseMoved && !IsShiftKeyPressed)
            {
                if (_planViewerControl.CanMouseSelectCamera)
                {
                    _planViewerControl.ClearSelection();
                }
                return;
            }

            if (!_isDraggingSelectionRect)
                return;

            _isDraggingSelectionRect = false;
            ApplyDragSelectionRect();
            e.Handled = true;
        }

        private void InitDragSelectionRect(Point pt1, Point pt2)
        {
            _dragSelectionCanvas.Children.Add(_dragSelectionRect);
            UpdateDragSelectionRect(pt1, pt2);
        }

        /// <summary>
        /// Normalises two corners to top-left plus size, so any drag direction works: start
        /// (100,50) and current (40,80) give left 40, top 50, width 60, height 30.
        /// </summary>
        private void UpdateDragSelectionRect(Point pt1, Point pt2)
        {
            var x = Math.Min(pt1.X, pt2.X);
            var y = Math.Min(pt1.Y, pt2.Y);

            var w = Math.Abs(pt1.X - pt2.X);
            var h = Math.Abs(pt1.Y - pt2.Y);

            Canvas.SetLeft(_dragSelectionRect, x);
            Canvas.SetTop(_dragSelectionRect, y);
            _dragSelectionRect.Width = w;
            _dragSelectionRect.Height = h;
        }

        private void ApplyDragSelectionRect()
        {
            // Canvas.Left and Canvas.Top stay set on the removed Border, so its last position can
            // still be read.
            _dragSelectionCanvas.Children.Remove(_dragSelectionRect);

            double x = Canvas.GetLeft(_dragSelectionRect);
            double y = Canvas.GetTop(_dragSelectionRect);
            double w = _dragSelectionRect.Width;
            double h = _dragSelectionRect.Height;
            var rect = new Rect(x, y, w, h);

            SelectCamerasInRect(rect);
        }

        private void SelectCamerasInRect(Rect rect)
        {
            if (!_planViewerControl.CanMouseSelectCamera)
                return;

            foreach (var planCamera in _planViewerControl.GetAllCamerasFromPlan())
            {
                // A camera is hit when its centre lies inside the rectangle: at left 10, top 20,
                // size 30x16, the tested point is (25,28).
                double camX = Canvas.GetLeft(planCamera);
                double camY = Canvas.GetTop(planCamera);
                double camW = planCamera.ActualWidth / 2;
                double camH = planCamera.ActualHeight / 2;
                double left = camX + camW;
                double top = camY + camH;
                var point = new Point(left, top);

                // Cameras outside the rectangle are not deselected here.
                if (rect.Contains(point))
                    _planViewerControl.SelectCamera(planCamera);
            }
        }
    }
}
