/*
 * Lets a user steer a PTZ camera with the mouse over a grid: a left-button drag becomes an
 * area-zoom request and a single click becomes a move-to request. Once attached, it adds a hidden
 * rectangle to the grid and listens to left button down, move and up, and to right button down. A
 * drag shows the rectangle, captures the mouse and raises OnAreaZoom with the area as fractions of
 * the grid size. A click starts a 300 ms timer that raises OnMoveTo unless a double click arrives
 * first. SetCapabilities must be called, since both features stay off until then.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Shapes;
using System.Windows.Threading;
using Gardalor.IpDevices.PTZ;

namespace Gardalor.GUI.PTZ
{
    class MoveToAndAreaZoomBehavior : Behavior<Grid>
    {
        /// <summary>
        /// Drag feedback, hidden until a drag starts and aligned top-left so that its Margin alone
        /// positions it in the grid.
        /// </summary>
        private readonly Rectangle _areaZoomRectangle = new Rectangle
        {
            Visibility = Visibility.Hidden,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Top,
            StrokeThickness = 2,
            Stroke = GUIcommon.McOrangeBrush
        };

        bool _supportsAreaZoom;
        bool _supportsMoveTo;
        Point _areaZoomFrom;
        Point _areaZoomTo;
        /// <summary>
        /// True while a left-button drag is in progress; the move, up and right-button handlers do
        /// nothing while it is false.
        /// </summary>
        bool _areaZooming;

        /// <summary>
        /// Delays a single click's move-to so a following double click can cancel it;
        /// _isDoubleClick and _pos carry the click state to the tick.
        /// </summary>
        private readonly DispatcherTimer _doubleClickMoveToHelper = new DispatcherTimer();
        private bool _isDoubleClick;
        private Point _pos;

        public MoveToAndAreaZoomBehavior()
        {

        }

        private bool _allowAreaZoomingAndMoveTo = true;

        /// <summary>
        /// Only the left-button-down handler checks this, so turning it off stops new drags and
        /// clicks but not a drag already in progress.
        /// </summary>
        public bool AllowAreaZoomingAndMoveTo
        {
            get
            {
                return _allowAreaZoomingAndMoveTo;
            }
            set
            {
                _allowAreaZoomingAndMoveTo = value;
            }
        }

        public event EventHandler<AreaZoomEventArgs> OnAreaZoom;
        public event EventHandler<MoveToEventArgs> OnMoveTo;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Children.Add(_areaZoomRectangle);
            AssociatedObject.MouseLeftButtonDown += ptzGrid_MouseLeftButtonDown;
            AssociatedObject.MouseMove += ptzGrid_MouseMove;
            AssociatedObject.MouseLeftButtonUp += ptzGrid_MouseLeftButtonUp;
            AssociatedObject.MouseRightButtonDown += ptzGrid_MouseRightButtonDown;
        }

        public void SetCapabilities(PtzCapabilities caps)
        {
            _supportsMoveTo = caps.MoveToSupports;
            _supportsAreaZoom = caps.AreaZoomSupports;
        }

        private void SetAreaZoomRectangle(Point from, Point to)
        {
            // Min and Abs let the drag go in any direction: from (300, 200) to (100, 50) gives a
            // margin of (100, 50) and a 200 by 150 rectangle.
            _areaZoomRectangle.Margin = new Thickness(Math.Min(from.X, to.X), Math.Min(from.Y, to.Y), 0, 0);
            _areaZoomRectangle.Width = Math.Abs(to.X - from.X);
            _areaZoomRectangle.Height = Math.Abs(to.Y - from.Y);
        }

        private void ptzGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!AllowAreaZoomingAndMoveTo)
            {
                return;
            }

            if (!_supportsAreaZoom && !_supportsMoveTo)
            {
                return;
            }

            if (e.ClickCount > 1)
            {
                // A second click while a move-to is pending marks a double click and drops the drag,
                // so the pending timer skips its move-to and the following button-up does nothing.
                _isDoubleClick = _doubleClickMoveToHelper.IsEnabled;
                _areaZooming = false;
                return;
            }

            if (_supportsAreaZoom)
            {
                _areaZoomFrom = Mouse.GetPosition((IInputElement)sender);
                _areaZoomTo = _areaZoomFrom;
                SetAreaZoomRectangle(_areaZoomFrom, _areaZoomTo);
                _areaZooming = true;
                _areaZoomRectangle.Visibility = Visibility.Visible;
                // Capturing the mouse keeps move and button-up events arriving while the pointer
                // is outside the grid.
                AssociatedObject.CaptureMouse();
            }
            else
            {
                // Without area zoom the timer starts on button down, because the button-up handler
                // returns early when no drag is running.
                StartMoveToTimer(sender);
            }
        }

        private void DioubleClickMoveToHelperTimerTick(object sender, EventArgs e)
        {
            try
            {
                // Stopped first so each click produces at most one tick.
                _doubleClickMoveToHelper.Stop();

                if (_isDoubleClick)
                {
                    return;
                }

                if (_supportsMoveTo)
                {
                    // The position is divided by the grid's current size: a click at (200, 150) on
                    // an 800 by 600 grid raises OnMoveTo(0.25, 0.25).
                    double posX = _pos.X / AssociatedObject.ActualWidth;
                    double posY = _pos.Y / AssociatedObject.ActualHeight;
                    OnOnMoveTo(posX, posY);
                }
            }
            finally
            {
                // Cleared in every case so the next click starts fresh.
                _isDoubleClick = false;
            }
        }

        private void ptzGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_areaZooming)
            {
                return;
            }

            _areaZoomTo = Mouse.GetPosition((IInputElement)sender);

            // Under capture the pointer can leave the grid. Only the left and top edges are
            // clamped to zero; right and bottom are left as they are.
            if (_areaZoomTo.X < 0)
            {
                _areaZoomTo.X = 0;
            }

            if (_areaZoomTo.Y < 0)
            {
                _areaZoomTo.Y = 0;
            }

            SetAreaZoomRectangle(_areaZoomFrom, _areaZoomTo);
            double w = Math.Abs(_areaZoomFrom.X - _areaZoomTo.X);
            double h = Math.Abs(_areaZoomFrom.Y - _areaZoomTo.Y);
            // Once both sides exceed 1 pixel the move is marked handled, so the routed event stops
            // reaching further handlers.
            if (w > 1 && h > 1)
            {
                e.Handled = true;
            }
        }

        private void ptzGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!_areaZooming)
            {
                return;
            }

            if (_isDoubleClick)
            {
                _areaZooming = false;
                return;
            }

            AssociatedObject.ReleaseMouseCapture();
            _areaZooming = false;
            _areaZoomTo = Mouse.GetPosition((IInputElement)sender);
            _areaZoomTo.X = Math.Max(0, _areaZoomTo.X);
            _areaZoomTo.Y = Math.Max(0, _areaZoomTo.Y);
            _areaZoomRectangle.Visibility = Visibility.Hidden;
            double w = Math.Abs(_areaZoomFrom.X - _areaZoomTo.X);
            double h = Math.Abs(_areaZoomFrom.Y - _areaZoomTo.Y);

            // A drag larger than 1 pixel on both axes becomes an area zoom: from (100, 50) to
            // (300, 250) on an 800 by 600 grid gives Rect(0.125, 0.083, 0.25, 0.333). Anything
            // smaller counts as a click and goes to the move-to timer.
            if (w > 1 && h > 1)
            {
                var rect = new Rect(Math.Min(_areaZoomFrom.X, _areaZoomTo.X) / AssociatedObject.ActualWidth, Math.Min(_areaZoomFrom.Y, _areaZoomTo.Y) / AssociatedObject.ActualHeight,
                    w / AssociatedObject.ActualWidth, h / AssociatedObject.ActualHeight);

                OnOnAreaZoom(rect);
            }
            else
            {
                StartMoveToTimer(sender);
            }
        }

        private void StartMoveToTimer(object sender)
        {
            _doubleClickMoveToHelper.Interval = TimeSpan.FromMilliseconds(300);
            // Removing the handler before adding it keeps exactly one subscription, however many
            // times this runs.
            _doubleClickMoveToHelper.Tick -= DioubleClickMoveToHelperTimerTick;
            _doubleClickMoveToHelper.Tick += DioubleClickMoveToHelperTimerTick;
            _pos = Mouse.GetPosition((IInputElement)sender);

            // A running timer is not restarted, so a second click inside the 300 ms keeps the
            // first deadline but updates _pos to the latest position.
            if (!_doubleClickMoveToHelper.IsEnabled)
            {
                _doubleClickMoveToHelper.Start();
            }
        }

        private void ptzGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!_areaZooming)
            {
                return;
            }

            // A right click cancels a drag: the rectangle is hidden, no zoom is raised, and the
            // click is marked handled so it is not routed further.
            _areaZooming = false;
            AssociatedObject.ReleaseMouseCapture();
            _areaZoomRectangle.Visibility = Visibility.Hidden;
            e.Handled = true;
        }

        protected virtual void OnOnAreaZoom(Rect rect)
        {
            // Copying the delegate first means the null check and the call see the same subscriber
            // list.
            var handler = OnAreaZoom;
            if (handler != null) handler(this, new AreaZoomEventArgs(rect));
        }

        protected virtual void OnOnMoveTo(double poxX, double posY)
        {
            var handler = OnMoveTo;
            if (handler != null) handler(this, new MoveToEventArgs(poxX, posY));
        }
    }

    internal class AreaZoomEventArgs : EventArgs
    {
        /// <summary>
        /// Zoom area as fractions of the grid's width and height.
        /// </summary>
        public Rect Rect { get; private set; }

        public AreaZoomEventArgs(Rect rect)
        {
            Rect = rect;
        }
    }

    internal class MoveToEventArgs : EventArgs
    {
        /// <summary>
        /// Target position as fractions of the grid's width and height.
        /// </summary>
        public double PosX { get; private set; }
        public double PosY { get; private set; }

        public MoveToEventArgs(double posX, double posY)
        {
            PosX = posX;
            PosY = posY;
        }
    }
}
