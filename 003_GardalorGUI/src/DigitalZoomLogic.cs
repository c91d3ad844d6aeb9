/*
 * Turns mouse input on a video viewer into a digital zoom region. A left-button drag draws an
 * orange rectangle over the viewer. On release, that pixel rectangle is converted into a ZoomRect
 * relative to the current zoom and stored on the frame viewer. The wheel grows or shrinks the
 * current zoom about its centre, and a middle click toggles the mode. The constructor subscribes
 * to the viewer's mouse and selection events and adds the rectangle to the parent panel;
 * ClearZoomLogic undoes both. Drag state lives in _isZooming, _from and _to, and the mouse
 * handlers check the frame viewer's IsDigitalZoomActive first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using GUISDK;
using GUISDK.Themes;

namespace Gardalor.GUI
{
    public class DigitalZoomLogic
    {
        private readonly DigitalZoomParams _params;
        /// <summary>
        /// Drawn in viewer pixel coordinates through its Margin (left and top) plus its Width and
        /// Height, and spans two rows of the parent grid.
        /// </summary>
        private readonly Rectangle _zoomRectangle;
        /// <summary>
        /// _isActive is the mode the user has toggled, and ChangeDigitalZoomStatus copies it to the
        /// frame viewer's IsDigitalZoomActive, which the handlers test; _isZooming is true only
        /// between a left press and its release.
        /// </summary>
        private bool _isActive;
        private bool _isZooming;
        /// <summary>
        /// Drag start and current end in viewer pixels; the rectangle spans the box between them
        /// whichever way the drag runs.
        /// </summary>
        private Point _from, _to;
        /// <summary>
        /// Used both as the minimum drag distance in pixels on each axis and as the smallest side a
        /// ZoomRect may shrink to.
        /// </summary>
        private const double MinSize = 0.01;
        /// <summary>
        /// Each wheel notch scales the zoom rectangle's sides by this factor: dividing when zooming
        /// in, multiplying when zooming out.
        /// </summary>
        private const double MouseWheelX = 1.1;
        private bool _zoomEnabled = true;
        /// <summary>
        /// Target aspect ratio for a finished drag; StartDigitalZoom replaces the 16:9 start value
        /// with the frame's ratio on each press.
        /// </summary>
        private double _widthDivHeight = 16d / 9d;

        /// <summary>
        /// Public delegate fields rather than events, so ClearZoomLogic can null them; each is
        /// invoked through a Raise method that skips a null delegate.
        /// </summary>
        public Action<ZoomRect> NewDigitalZoomRect;
        public Action<bool> DigitalZoomActivated;
        public Action<MouseButtonEventArgs> DigitalZoomMouseLeftButtonDown;

        public DigitalZoomLogic(DigitalZoomParams digitalZoomParams)
        {
            _params = digitalZoomParams;
            _zoomRectangle = new Rectangle
            {
                Visibility = Visibility.Hidden,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                StrokeThickness = 2,
                Stroke = StyleDictionary.OrangeBrush
            };
            VideoViewer viewer = _params.VideoViewer;
            viewer.MouseLeftButtonDown += OnMouseLeftButtonDown;
            viewer.MouseMove += OnMouseMove;
            viewer.MouseLeftButtonUp += OnMouseLeftButtonUp;
            viewer.MouseLeave += OnMouseLeave;
            viewer.MouseEnter += OnMouseEnter;
            viewer.MouseWheel += OnMouseWheel;
            viewer.MouseDown += OnMouseDown;
            viewer.SelectionChanged += OnViewerSelectionChanged;
            UIElementCollection elements = _params.ParentElements;
            Grid.SetRowSpan(_zoomRectangle, 2);
            elements.Add(_zoomRectangle);
        }

        /// <summary>
        /// Set from outside to swallow one left press or release; whichever of the two handlers
        /// sees it first clears it.
        /// </summary>
        public bool IsClickOnce;

        public bool ZoomEnabled 
        {
            get { return _zoomEnabled; } 
            set { _zoomEnabled = value; }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value;  }
        }

        /// <summary>
        /// Mirrors the constructor: it detaches every handler the constructor attached, drops
        /// external subscribers and removes the rectangle from the parent.
        /// </summary>
        public void ClearZoomLogic()
        {
            NewDigitalZoomRect = null;
            DigitalZoomActivated = null;
            DigitalZoomMouseLeftButtonDown = null;
            _params.VideoViewer.SelectionChanged -= OnViewerSelectionChanged;
            VideoViewer viewer = _params.VideoViewer;
            viewer.MouseLeftButtonDown -= OnMouseLeftButtonDown;
            viewer.MouseMove -= OnMouseMove;
            viewer.MouseLeftButtonUp -= OnMouseLeftButtonUp;
            viewer.MouseLeave -= OnMouseLeave;
            viewer.MouseEnter -= OnMouseEnter;
            viewer.MouseWheel -= OnMouseWheel;
            viewer.MouseDown -= OnMouseDown;
            _params.ParentElements.Remove(_zoomRectangle);
        }

        /// <summary>
        /// With the default false the mode toggles; with true the current _isActive is kept and
        /// only re-applied to the checkbox, cursor and frame viewer. Does nothing while ZoomEnabled
        /// is false, and exceptions go to ProcessException instead of the caller.
        /// </summary>
        public void ChangeDigitalZoomStatus(bool shouldChangeDigitalZoomStatus = false)
        {
            try
            {
                if (!_zoomEnabled)
                {
                    return;
                }
                bool status = shouldChangeDigitalZoomStatus ? _isActive : !_isActive;
                if (status)
                {
                    // Metrics are recorded only when the resulting state is on.
                    MainWindow.TrackMetrics(ApplicationActions.DigitalZoomClick);
                }
                _isActive = status;
                RaiseDigitalZoomActivated(status);
                _params.MaDigitalZoom.IsChecked = status;
                if (_isActive)
                {
                    _params.VideoViewer.Cursor = Cursors.Cross;
                    _isZooming = false;

                }
                else
                {
                    // Switching off resets the stored zoom to an empty rect and passes that rect
                    // to subscribers.
                    _params.VideoFrameViewer.DigitalZoomRect = ZoomRect.CreateEmpty();
                    RaiseNewDigitalZoomRect(_params.VideoFrameViewer.DigitalZoomRect);
                    _params.VideoViewer.Cursor = null;
                    _isZooming = false;
                }
                _params.VideoFrameViewer.IsDigitalZoomActive = _isActive;
            }
            catch (Exception ex)
            {
                ex.ProcessException("");
            }
        }

        private void RaiseNewDigitalZoomRect(ZoomRect digitalZoom)
        {
            if (NewDigitalZoomRect != null)
                NewDigitalZoomRect(digitalZoom);
        }

        private void RaiseDigitalZoomActivated(bool value)
        {
            if (DigitalZoomActivated != null)
                DigitalZoomActivated(value);
        }

        private void RaiseDigitalZoomMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (DigitalZoomMouseLeftButtonDown != null)
                DigitalZoomMouseLeftButtonDown(e);
        }

        #region Event Handlers

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Subscribers get every left press before the zoom checks, even when the mode is off
            // or the press is swallowed below.
            RaiseDigitalZoomMouseLeftButtonDown(e);
            if (!_params.VideoFrameViewer.IsDigitalZoomActive)
            {
                return;
            }
            // При нажатии на кнопку (рамки для скрытия зон) на верхней панели и последующего нажатия на плитку зоны отрабатывают сразу 2 события,
            // после первого включается лежащая ниже зума кнопка
            // поэтому первое событие отрабатывает
            if (IsClickOnce)
            {
                IsClickOnce = false;
                return;
            }
            // The frame size passed on is the viewer size, so the clamp in StartDigitalZoom keeps
            // the start point within 0..ActualWidth and 0..ActualHeight.
            Size actualSize = new Size(_params.VideoViewer.ActualWidth, _params.VideoViewer.ActualHeight);
            Size fSize = actualSize;

            Point from = Mouse.GetPosition(_params.VideoViewer);
            StartDigitalZoom(from, actualSize, fSize);
            _isZooming = true;
            // Marking the press handled stops it from routing further once a drag starts.
            e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_params.VideoFrameViewer.IsDigitalZoomActive && _isZooming)
            {
                Point to = Mouse.GetPosition(_params.VideoViewer);
                UpdateDigitalZoomRectangle(to);
                e.Handled = true;
            }
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // При нажатии на кнопку (рамки для скрытия зон) на верхней панели и последующего нажатия на плитку зоны отрабатывают сразу 2 события,
            // после первого включается лежащая ниже зума кнопка
            // поэтому первое событие в этот момент нужно отключать
            if (IsClickOnce)
            {
                IsClickOnce = false;
                return;
            }
            if (_params.VideoFrameViewer.IsDigitalZoomActive && _isZooming)
            {
                _isZooming = false;
                Point toPoint = Mouse.GetPosition(_params.VideoViewer);
                Size actualSize = new Size(_params.VideoViewer.ActualWidth, _params.VideoViewer.ActualHeight);
                // GetFrameSize also returns the viewer size, so the empty-space offsets in
                // StopDigitalZoom come out as zero.
                Size fSize = GetFrameSize();
                // The result is relative to the current DigitalZoomRect, so a drag inside an
                // already zoomed view zooms further into it.
                ZoomRect newDigitalZoomRect = StopDigitalZoom(toPoint, actualSize, fSize, _params.VideoFrameViewer.DigitalZoomRect);
                SetNewDigitalRect(newDigitalZoomRect);
                e.Handled = true;
            }
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (_params.VideoFrameViewer.IsDigitalZoomActive && _isZooming)
            {
                // Only hides the rectangle; the drag stays live so it can resume if the pointer
                // returns with the button still down.
                ChangeZoomRectangleVisibility(false);
            }
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (_params.VideoFrameViewer.IsDigitalZoomActive && _isZooming)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    ChangeZoomRectangleVisibility(true);
                }
                else
                {
                    // Button released outside the viewer: the drag is abandoned and the rectangle
                    // stays hidden.
                    _isZooming = false;
                }
            }
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!_params.VideoFrameViewer.IsDigitalZoomActive)
            {
                return;
            }
            // Wheel input cancels any drag in progress before rescaling.
            _isZooming = false;
            ChangeZoomRectangleVisibility(false);
            // A positive Delta shrinks the region, which zooms in.
            ZoomRect rect = ChangeZoomedFieldSizeFromCenter(e.Delta > 0, _params.VideoFrameViewer.DigitalZoomRect);
            SetNewDigitalRect(rect);
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A middle click toggles the mode, but only on the selected viewer.
            if (e.ButtonState == MouseButtonState.Pressed &&
                e.ChangedButton == MouseButton.Middle &&
                e.MiddleButton == MouseButtonState.Pressed &&
                _params.VideoViewer.IsSelected)
            {
                ChangeDigitalZoomStatus();
            }
        }

        #endregion

        /// <summary>
        /// Stores the rect on the frame viewer before notifying, so subscribers reading the frame
        /// viewer see the new value.
        /// </summary>
        private void SetNewDigitalRect(ZoomRect rect)
        {
            _params.VideoFrameViewer.DigitalZoomRect = rect;
            RaiseNewDigitalZoomRect(rect);
        }

        /// <summary>
        /// Scales both sides by MouseWheelX with the centre fixed, then squares the result.
        /// Example: X 0.2 and Width 0.5 zooming in give Width 0.5/1.1 ≈ 0.4545 and X 0.2 + (0.5 −
        /// 0.4545)·0.5 ≈ 0.2227. If a new side falls below MinSize, its origin is left unchanged.
        /// </summary>
        private ZoomRect ChangeZoomedFieldSizeFromCenter(bool decrease, ZoomRect digitalFrameViewerRect)
        {
            double x, y, width, height;
            if (decrease)
            {
                width = digitalFrameViewerRect.Width / MouseWheelX;
                x = width < MinSize
                        ? digitalFrameViewerRect.X
                        : digitalFrameViewerRect.X + (digitalFrameViewerRect.Width - width)*0.5;

                height = digitalFrameViewerRect.Height / MouseWheelX;
                y = height < MinSize
                        ? digitalFrameViewerRect.Y
                        : digitalFrameViewerRect.Y + (digitalFrameViewerRect.Height - height) * 0.5;
            }
            else
            {
                width = digitalFrameViewerRect.Width * MouseWheelX;
                x = width < MinSize
                        ? digitalFrameViewerRect.X
                        : digitalFrameViewerRect.X - (width - digitalFrameViewerRect.Width)*0.5;

                height = digitalFrameViewerRect.Height * MouseWheelX;
                y = height < MinSize
                        ? digitalFrameViewerRect.Y
                        : digitalFrameViewerRect.Y - (height - digitalFrameViewerRect.Height) * 0.5;
            }
            ZoomRect rect = new ZoomRect(x, y, width, height);
            rect = GetCorrectedFrameViewer(rect);
            return rect;
        }

        /// <summary>
        /// Clamps the press point into the frame area centred in the viewer, from (actual −
        /// frame)/2 to that plus the frame size on each axis. It then shows a zero-size rectangle
        /// at that point.
        /// </summary>
        private void StartDigitalZoom(Point fromPoint, Size actualSize, Size fSize)
        {
            _from = fromPoint;
            if (_from.X < (actualSize.Width - fSize.Width) * 0.5)
            {
                _from.X = (actualSize.Width - fSize.Width) * 0.5;
            }
            else
            {
                if (_from.X > (actualSize.Width - fSize.Width) * 0.5 + fSize.Width)
                {
                    _from.X = (actualSize.Width - fSize.Width) * 0.5 + fSize.Width;
                }
            }

            if (_from.Y < (actualSize.Height - fSize.Height) * 0.5)
            {
                _from.Y = (actualSize.Height - fSize.Height) * 0.5;
            }
            else
            {
                if (_from.Y > (actualSize.Height - fSize.Height) * 0.5 + fSize.Height)
                {
                    _from.Y = (actualSize.Height - fSize.Height) * 0.5 + fSize.Height;
                }
            }
            _to = _from;
            SetDigitalZoomRectangle();
            _zoomRectangle.Visibility = Visibility.Visible;

            // CorrectDigitalZoomRectangle later stretches the finished drag to this ratio.
            _widthDivHeight = fSize.Width / fSize.Height;
        }

        private void UpdateDigitalZoomRectangle(Point point)
        {
            _to = point;
            SetDigitalZoomRectangle();
        }

        /// <summary>
        /// Converts the drawn pixel rectangle into zoom coordinates; a drag no longer than MinSize
        /// on either axis returns an empty rect. Example: current zoom (0, 0, 1, 1), frame width
        /// 800 and a rectangle at left 200, width 400 give X = 0 + 1·200/800 = 0.25 and Width =
        /// 400·1/800 = 0.5. The result is then squared by GetCorrectedFrameViewer.
        /// </summary>
        private ZoomRect StopDigitalZoom(Point toPoint, Size actualSize, Size fSize, ZoomRect digitalFrameViewerRect)
        {
            _zoomRectangle.Visibility = Visibility.Hidden;

            _to = toPoint;
            if (Math.Abs(_from.X - _to.X) > MinSize && Math.Abs(_from.Y - _to.Y) > MinSize)
            {
                // Widens or heightens the rectangle about its centre to the frame's aspect ratio
                // before the conversion.
                CorrectDigitalZoomRectangle(actualSize);
                double emptySpaceX = (actualSize.Width - fSize.Width) * 0.5;
                double emptySpaceY = (actualSize.Height - fSize.Height) * 0.5;
                // Moves the rectangle from viewer coordinates to frame coordinates by subtracting
                // the empty space left around a centred frame.
                _zoomRectangle.Margin = new Thickness(_zoomRectangle.Margin.Left - emptySpaceX, _zoomRectangle.Margin.Top - emptySpaceY, _zoomRectangle.Margin.Right - emptySpaceX, _zoomRectangle.Margin.Bottom - emptySpaceY);
                ZoomRect result = new ZoomRect(digitalFrameViewerRect.X + digitalFrameViewerRect.Width * _zoomRectangle.Margin.Left / fSize.Width,
                                                digitalFrameViewerRect.Y + digitalFrameViewerRect.Height * _zoomRectangle.Margin.Top / fSize.Height,
                                                _zoomRectangle.Width * digitalFrameViewerRect.Width / fSize.Width,
                                                _zoomRectangle.Height * digitalFrameViewerRect.Height / fSize.Height);
                result = GetCorrectedFrameViewer(result);
                return result;
            }
            return ZoomRect.CreateEmpty();
        }

        private void ChangeZoomRectangleVisibility(bool visible)
        {
            _zoomRectangle.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
        }

        private Size GetFrameSize()
        {
            Size actualSize = new Size(_params.VideoViewer.ActualWidth, _params.VideoViewer.ActualHeight);
            return actualSize;
        }

        /// <summary>
        /// Takes the smaller coordinate on each axis as the top-left Margin and the absolute
        /// differences as the size, so dragging up or left works like dragging down or right.
        /// </summary>
        private void SetDigitalZoomRectangle()
        {
            Point from = _from;
            Point to = _to;
            _zoomRectangle.Margin = new Thickness(Math.Min(from.X, to.X), Math.Min(from.Y, to.Y), 0, 0);
            _zoomRectangle.Width = Math.Abs(to.X - from.X);
            _zoomRectangle.Height = Math.Abs(to.Y - from.Y);
        }

        /// <summary>
        /// Makes the rect square with side min(Width, Height), never below MinSize, and keeps X and
        /// Y. Example: (0.1, 0.2, 0.5, 0.3) becomes (0.1, 0.2, 0.3, 0.3).
        /// </summary>
        private ZoomRect GetCorrectedFrameViewer(ZoomRect rect)
        {
            double maxSize = Math.Min(rect.Width, rect.Height);
            maxSize = Math.Max(maxSize, MinSize);
            rect = new ZoomRect(rect.X, rect.Y, maxSize, maxSize);
            return rect;
        }

        /// <summary>
        /// Grows the rectangle's short side until its ratio matches _widthDivHeight, keeping it
        /// centred and then pulling it back inside 0..actualSize. Example: target 16/9 ≈ 1.778 and
        /// a 100×100 rectangle at left 50 give diff ≈ 1.778, width ≈ 177.8 and left ≈ 50 − 38.9 =
        /// 11.1.
        /// </summary>
        private void CorrectDigitalZoomRectangle(Size actualSize)
        {
            double rectangleWidthDivHeight = _zoomRectangle.Width / _zoomRectangle.Height;
            if (rectangleWidthDivHeight < _widthDivHeight)
            {
                double diff = _widthDivHeight / rectangleWidthDivHeight;
                double left = _zoomRectangle.Margin.Left;
                left -= _zoomRectangle.Width * (diff - 1) * 0.5;
                if (left < 0)
                {
                    left = 0;
                }
                _zoomRectangle.Width = _zoomRectangle.Width * diff;
                // Checked after the left clamp, so a rectangle wider than the viewer ends with a
                // negative left.
                if (left + _zoomRectangle.Width > actualSize.Width)
                {
                    left = actualSize.Width - _zoomRectangle.Width;
                }
                _zoomRectangle.Margin = new Thickness(left, _zoomRectangle.Margin.Top, 0, 0);
            }
            else
            {
                double diff = rectangleWidthDivHeight / _widthDivHeight;
                double top = _zoomRectangle.Margin.Top;
                top -= _zoomRectangle.Height * (diff - 1) * 0.5;
                if (top < 0)
                {
                    top = 0;
                }
                _zoomRectangle.Height = _zoomRectangle.Height * diff;
                if (top + _zoomRectangle.Height > actualSize.Height)
                {
                    top = actualSize.Height - _zoomRectangle.Height;
                }
                _zoomRectangle.Margin = new Thickness(_zoomRectangle.Margin.Left, top, 0, 0);
            }
        }

        /// <summary>
        /// Shows the cross cursor only when this viewer is selected and the mode is on; otherwise
        /// it shows an arrow.
        /// </summary>
        private void OnViewerSelectionChanged(bool isVideoViewerActive)
        {
            _params.VideoViewer.Cursor = isVideoViewerActive && _isActive ? Cursors.Cross : Cursors.Arrow;
        }
    }
}
