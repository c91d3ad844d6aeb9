/*
 * Turns drags of a round grip inside a square frame into pan and tilt speeds of up to ±100 and
 * raises JoystickMove; it also relays zoom button presses, releases and slider changes as events.
 * A press on the grip or the frame captures the mouse, and each move calls
 * CalculateJoysticksGripPosition. That method clamps the grip to a circle, places it through its
 * Margin and restarts a one-shot timer carrying the grip offset in its Tag. The timer tick
 * converts the offset into speeds and sends them only when they differ from the last ones.
 * Release, size change and re-showing recenter the grip and send (0,0).
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Gardalor;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;

namespace Gardalor.GUI
{
    public partial class PTZJoystick
    {
        /// <summary>
        /// One-shot timer: every tick stops it, and its Tag holds the latest grip offset from the
        /// frame center.
        /// </summary>
        private readonly DispatcherTimer _joystickGripTimer;
        /// <summary>
        /// Wait used while the drag keeps its direction, so speed updates are sent at most after a
        /// 100 ms pause.
        /// </summary>
        private readonly TimeSpan _speedChangeTimeDelay = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Shorter wait used when either axis changes sign, so a direction change is sent almost at
        /// once.
        /// </summary>
        private readonly TimeSpan _changeDirectionTimeDelay = TimeSpan.FromMilliseconds(10);
        /// <summary>
        /// Half of the grip diameter; stays 0 until PtzGridSizeChanged first runs.
        /// </summary>
        private double _gripRadius;
        private bool _isJoystickVisible = true;
        private bool _isZoomPanelVisible = true;
        /// <summary>
        /// Frame center in frame coordinates, updated after each size change.
        /// </summary>
        private double _joysticksFrameCenterX;
        private double _joysticksFrameCenterY;
        /// <summary>
        /// Lets moves smaller than 0.001 px be ignored.
        /// </summary>
        private Point _lastMousePosition;
        /// <summary>
        /// Last speeds sent; tilt is kept here before the sign flip applied when it is sent.
        /// </summary>
        private int _lastSpeedX;
        private int _lastSpeedY;
        private bool _isGripActive;
        private bool _isOnlyPan;

        public PTZJoystick()
        {
            InitializeComponent();

            // Created disabled on the application dispatcher; only CalculateJoysticksGripPosition
            // starts it.
            _joystickGripTimer = new DispatcherTimer(
                _speedChangeTimeDelay, SDKCommon.DefaultPluginDispatcherPriority, GripTimerTick,
                Application.Current.Dispatcher) {IsEnabled = false};
        }

        public bool IsJoystickVisible
        {
            get { return _isJoystickVisible; }
            set
            {
                _isJoystickVisible = value;
                if (!_isJoystickVisible)
                {
                    JoysticksFrame.Visibility = Visibility.Collapsed;
                    JoysticksGrip.Visibility = Visibility.Collapsed;
                }
                else
                {
                    JoysticksFrame.Visibility = Visibility.Visible;
                    JoysticksGrip.Visibility = Visibility.Visible;
                    // The reset is queued rather than run inline; it reads the frame's ActualWidth
                    // and ActualHeight, which are zero while the frame is collapsed.
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action(OnJoysticksGripPositionReset),
                        SDKCommon.DefaultPluginDispatcherPriority);
                }
            }
        }

        public bool IsOnlyPan
        {
            get { return _isOnlyPan; }
            set
            {
                _isOnlyPan = value;
                // Hidden keeps the arrows' layout space. The vertical offset is also dropped in
                // CalculateJoysticksGripPosition.
                btnUp.Visibility = _isOnlyPan ? Visibility.Hidden : Visibility.Visible;
                btnDown.Visibility = _isOnlyPan ? Visibility.Hidden : Visibility.Visible;
            }
        }

        public bool IsZoomPanelVisible
        {
            get { return _isZoomPanelVisible; }
            set
            {
                _isZoomPanelVisible = value;
                // Collapsed gives the Auto column zero width, so the joystick column takes its
                // space and PtzGridSizeChanged runs again.
                ZoomGrid.Visibility = !_isZoomPanelVisible ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Each axis has a dead zone of 4 px (radiusThreshold / 2); beyond it the offset loses
        /// those 4 px and is scaled to a percentage of permittedRadius. Example: permitted radius
        /// 74, so 70 after the reduction; X = 39 gives (39 - 4) * 100 / 70 = 50, and X = 3 gives 0.
        /// </summary>
        private void GripTimerTick(object sender, EventArgs args)
        {
            _joystickGripTimer.Stop();
            var gripPosition = (Point) (_joystickGripTimer.Tag);
            const double radiusThreshold = 8;
            // Reducing the radius by the same 4 px makes a full deflection give exactly ±100.
            var permittedRadius = CalculatePermittedRadius() - (radiusThreshold/2);

            int panSpeed = 0;
            if (Math.Abs(gripPosition.X) > radiusThreshold/2)
            {
                double xDelta = gripPosition.X;
                if (xDelta > 0)
                    xDelta -= radiusThreshold/2;
                else
                    xDelta += radiusThreshold/2;
                // The int cast truncates toward zero, so 49.9 becomes 49.
                panSpeed = (int)(xDelta * 100 / permittedRadius);
            }
            int tiltSpeed = 0;
            if (Math.Abs(gripPosition.Y) > radiusThreshold/2)
            {
                double yDelta = gripPosition.Y;
                if (yDelta > 0)
                    yDelta -= radiusThreshold/2;
                else
                    yDelta += radiusThreshold/2;
                tiltSpeed = (int)(yDelta * 100 / permittedRadius);
            }
            // Unchanged speeds are not sent again, so a restart with the same offset causes no
            // event.
            if (_lastSpeedX == panSpeed && _lastSpeedY == tiltSpeed) return;
            // Tilt is negated because screen Y grows downward, so dragging up sends a positive
            // tilt.
            OnJoystickValueChanged(panSpeed, -tiltSpeed);
            _lastSpeedX = panSpeed;
            _lastSpeedY = tiltSpeed;
        }

        /// <summary>
        /// Radius within which the grip center may move so the grip stays inside the frame. For a
        /// 200x200 frame with a 60 px grip: 100 - 30 = 70.
        /// </summary>
        private double CalculatePermittedRadius()
        {
            return Math.Min(JoysticksFrame.ActualWidth, JoysticksFrame.ActualHeight)/2 - _gripRadius;
        }

        /// <summary>
        /// Stops the timer, centers the grip, always sends (0,0) and clears the last speeds. The
        /// timer Tag is kept, so the next drag compares signs with the last offset.
        /// </summary>
        private void OnJoysticksGripPositionReset()
        {
            _joystickGripTimer.Stop();
            _lastMousePosition = new Point();
            // The grip spans both columns and is aligned top-left, so its Margin uses control
            // coordinates and the frame-local point is translated first.
            Point joystick = JoysticksFrame.TranslatePoint(
                new Point((JoysticksFrame.ActualWidth - JoysticksGrip.Width)/2,
                          (JoysticksFrame.ActualHeight - JoysticksGrip.Height)/2), this);
            JoysticksGrip.Margin = new Thickness(joystick.X, joystick.Y, 0, 0);
            OnJoystickValueChanged(0, 0);
            _lastSpeedX = 0;
            _lastSpeedY = 0;
        }

        /// <summary>
        /// Mouse position is in frame coordinates; the offset from the frame center drives both the
        /// grip placement and the speeds.
        /// </summary>
        private void CalculateJoysticksGripPosition(Point mousePosition)
        {
            if (Math.Abs(_lastMousePosition.X - mousePosition.X) < 0.001 &&
                Math.Abs(_lastMousePosition.Y - mousePosition.Y) < 0.001) return;
            _lastMousePosition = mousePosition;
            double permittedRadius = CalculatePermittedRadius();
            double deltaX = mousePosition.X - _joysticksFrameCenterX;
            double deltaY = mousePosition.Y - _joysticksFrameCenterY;
            double radius = Math.Sqrt(deltaX*deltaX + deltaY*deltaY);
            // Scales the offset to permittedRadius while keeping its direction: with radius 70,
            // (60, 80) at distance 100 becomes (42, 56).
            if (radius > permittedRadius)
            {
                deltaY = deltaY*permittedRadius/radius;
                deltaX = deltaX*permittedRadius/radius;
            }

            // Applied after clamping, so a pan-only drag keeps the clamped horizontal length.
            if (IsOnlyPan)
                deltaY = 0;

            // The radius is subtracted because the Margin places the grip's top-left corner, not
            // its center.
            Point gripPoint = JoysticksFrame.TranslatePoint(
                new Point(
                    deltaX + _joysticksFrameCenterX - _gripRadius,
                    deltaY + _joysticksFrameCenterY - _gripRadius),
                this);
            JoysticksGrip.Margin = new Thickness(gripPoint.X, gripPoint.Y, 0, 0);

            // Restarting on every move delays the tick until the pointer rests for the interval;
            // moves faster than that keep postponing it.
            _joystickGripTimer.Stop();
            var currentGripPosition = new Point(deltaX, deltaY);
            if (_joystickGripTimer.Tag == null)
            {
                _joystickGripTimer.Tag = currentGripPosition;
                _joystickGripTimer.Interval = _changeDirectionTimeDelay;
            }
            else
            {
                var lastGripPosition = (Point) _joystickGripTimer.Tag;
                // Math.Sign of 0 is 0, so moving off an axis also counts as a direction change and
                // uses the short delay.
                if ((Math.Sign(lastGripPosition.X) != Math.Sign(currentGripPosition.X)) ||
                    (Math.Sign(lastGripPosition.Y) != Math.Sign(currentGripPosition.Y)))
                {
                    _joystickGripTimer.Interval = _changeDirectionTimeDelay;
                }
                else
                {
                    _joystickGripTimer.Interval = _speedChangeTimeDelay;
                }
                _joystickGripTimer.Tag = currentGripPosition;
            }
            _joystickGripTimer.Start();
        }

        private void OnJoystickValueChanged(int pan, int tilt)
        {
            OnJoystickMove(new EventArg<JoystickPosition>(new JoystickPosition(pan, tilt)));
        }

        /// <summary>
        /// Makes the frame square by setting its width to its height, and sizes the grip to 30% of
        /// the height, rounded: height 200 gives a 60 px grip with radius 30. The center and reset
        /// are queued because the new width takes effect only after layout.
        /// </summary>
        private void PtzGridSizeChanged(object sender, SizeChangedEventArgs e)
        {
            double previewHeight = JoysticksFrame.ActualHeight;
            JoysticksFrame.Width = JoysticksFrame.ActualHeight;
            double elSize = Math.Round(previewHeight*30/100);
            JoysticksGrip.Width = elSize;
            JoysticksGrip.Height = elSize;
            _gripRadius = elSize/2;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                      {
                                                                          _joysticksFrameCenterX =
                                                                              JoysticksFrame.ActualWidth/2;
                                                                          _joysticksFrameCenterY =
                                                                              JoysticksFrame.ActualHeight/2;
                                                                          OnJoysticksGripPositionReset();
                                                                      }),
                SDKCommon.DefaultPluginDispatcherPriority);
        }

        /// <summary>
        /// Capture keeps move and release events coming to the grip when the pointer leaves it.
        /// </summary>
        private void ElJoysticksGripMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isGripActive = true;
            JoysticksGrip.CaptureMouse();
            e.Handled = true;
        }

        /// <summary>
        /// Release always recenters the grip and sends (0,0), whether or not speeds were sent.
        /// </summary>
        private void ElJoysticksGripMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isGripActive = false;
            JoysticksGrip.ReleaseMouseCapture();
            OnJoysticksGripPositionReset();
            e.Handled = true;
        }

        /// <summary>
        /// Moves are ignored unless a press on the grip or the frame started a drag.
        /// </summary>
        private void ElJoysticksGripMouseMove(object sender, MouseEventArgs e)
        {
            if (!_isGripActive) return;
            CalculateJoysticksGripPosition(Mouse.GetPosition(JoysticksFrame));
            e.Handled = true;
        }

        /// <summary>
        /// The zoom buttons raise separate down and up events, so a listener can zoom while the
        /// button is held. Capture makes the release reach the button even when the pointer has
        /// moved off it, and handling the preview event keeps the button's own click from running.
        /// </summary>
        private void BZoomInPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ZoomIn.CaptureMouse();
            OnZoomInButtonDown();
            e.Handled = true;
        }

        private void BZoomInPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ZoomIn.ReleaseMouseCapture();
            OnZoomInButtonUp();
            e.Handled = true;
        }

        private void BZoomOutPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ZoomOut.CaptureMouse();
            OnZoomOutButtonDown();
            e.Handled = true;
        }

        private void BZoomOutPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ZoomOut.ReleaseMouseCapture();
            OnZoomOutButtonUp();
            e.Handled = true;
        }

        /// <summary>
        /// Stops double clicks on the zoom buttons from reaching handlers further along the route.
        /// </summary>
        private void BSuppressPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Relays the slider's value unchanged as this control's ZoomSliderValueChanged event.
        /// </summary>
        private void ZoomSlider_OnValueChanged(object sender, EventArg<int> e)
        {
            OnZoomSliderValueChanged(e);
        }

        /// <summary>
        /// A press on the frame or an arrow moves the grip to the pointer at once. Capture then
        /// goes to the grip, so later moves and the release run the grip handlers.
        /// </summary>
        private void ElJoystickCanvasMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isGripActive = true;
            CalculateJoysticksGripPosition(Mouse.GetPosition(JoysticksFrame));
            JoysticksGrip.CaptureMouse();
            e.Handled = true;
        }

        /// <summary>
        /// X is pan and Y is tilt, positive for right and up, reaching ±100 at full deflection;
        /// (0,0) is sent on every reset.
        /// </summary>
        public event EventHandler<EventArg<JoystickPosition>> JoystickMove;

        protected void OnJoystickMove(EventArg<JoystickPosition> e)
        {
            EventHandler<EventArg<JoystickPosition>> handler = JoystickMove;
            if (handler != null) handler(this, e);
        }

        public event EventHandler ZoomInButtonDown;

        protected void OnZoomInButtonDown()
        {
            EventHandler handler = ZoomInButtonDown;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public event EventHandler ZoomInButtonUp;

        protected void OnZoomInButtonUp()
        {
            EventHandler handler = ZoomInButtonUp;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public event EventHandler ZoomOutButtonDown;

        protected void OnZoomOutButtonDown()
        {
            EventHandler handler = ZoomOutButtonDown;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public event EventHandler ZoomOutButtonUp;

        protected void OnZoomOutButtonUp()
        {
            EventHandler handler = ZoomOutButtonUp;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public event EventHandler<EventArg<int>> ZoomSliderValueChanged;

        protected void OnZoomSliderValueChanged(EventArg<int> e)
        {
            EventHandler<EventArg<int>> handler = ZoomSliderValueChanged;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Swallows double clicks anywhere in the control.
        /// </summary>
        private void UserControl_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }

    /// <summary>
    /// Immutable pan and tilt pair carried by JoystickMove.
    /// </summary>
    public class JoystickPosition
    {
        public readonly int X;
        public readonly int Y;

        public JoystickPosition(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
