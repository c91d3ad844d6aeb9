/*
 * Code-behind for a PTZ camera control panel. It turns joystick, zoom slider, toolbar button,
 * mouse-wheel, area-zoom and move-to input into calls on a PtzCommandPreparer, and it shows or
 * hides controls to match the camera's capabilities. The preparer is supplied after construction
 * through SetPtzCommandPreparer, which subscribes to its CapabilitiesChanged event.
 * ProcessCapabilities then caches the capabilities in _caps and _supportsZoom, which the
 * visibility helpers and the wheel handler read later. Every input handler dereferences the
 * preparer, so it must be set before the user can interact with the panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gardalor.GUI.PTZ;

namespace Gardalor.GUI
{
    /// <summary>
    /// Логика взаимодействия для PTZControlPanel.xaml
    /// </summary>
    public partial class PTZControlPanel
    {
        /// <summary>
        /// Held zoom and focus buttons pass this interval and SpeedStep to the preparer on press;
        /// the out direction negates the step.
        /// </summary>
        private const int SpeedUpInterval = 700;
        private const int SpeedStep = 20;
        /// <summary>
        /// Copied from the capabilities in ProcessCapabilities and false until they arrive, so the
        /// mouse wheel cannot zoom before then.
        /// </summary>
        private bool _supportsZoom ;
        private PtzCommandPreparer _ptzCommandPreparer;
        private PtzCapabilities _caps; 
        /// <summary>
        /// Last joystick position, kept so that a centred joystick sends a stop only if it was
        /// previously off centre.
        /// </summary>
        private int _lastPan;
        private int _lastTilt;
        private bool _allowZoomByMouseWheel;

        
        
        /// <summary>
        /// Forwards to the behaviour object, so the flag is stored there and not in this panel.
        /// </summary>
        public bool AllowAreaZoomingAndMoveTo
        {
            get { return MoveToAndAreaZoomBehavior.AllowAreaZoomingAndMoveTo; }
            set { MoveToAndAreaZoomBehavior.AllowAreaZoomingAndMoveTo = value; }
        }

        public bool AllowZoomByMouseWheel
        {
            get { return _allowZoomByMouseWheel; }
            set { _allowZoomByMouseWheel = value; }
        }

        public PTZControlPanel()
        {
            InitializeComponent();
            // Each zoom button starts a zoom in the sign of the first argument on press and stops
            // it on release.
            PtzJoystick.ZoomInButtonDown += (s, a) => _ptzCommandPreparer.StartZoom(1, SpeedStep, SpeedUpInterval);
            PtzJoystick.ZoomInButtonUp += (s, a) => _ptzCommandPreparer.StopCameraZoom();
            PtzJoystick.ZoomOutButtonDown += (s, a) => _ptzCommandPreparer.StartZoom(-1, -SpeedStep, SpeedUpInterval);
            PtzJoystick.ZoomOutButtonUp += (s, a) => _ptzCommandPreparer.StopCameraZoom();
            // Any off-centre position sends StartMove. At (0,0) a stop is sent only when coming
            // from off centre: (5,0) starts a move, the next (0,0) stops it, and a further (0,0)
            // sends nothing.
            PtzJoystick.JoystickMove += (s, a) =>
                                            {
                                                var p = a.Value.X;
                                                var t = a.Value.Y;
                                                if (p == 0 && t == 0)
                                                {
                                                    if (_lastPan != 0 || _lastTilt != 0)
                                                        _ptzCommandPreparer.StopCameraMove();
                                                }
                                                else
                                                    _ptzCommandPreparer.StartMove(p, t);
                                                _lastPan = p;
                                                _lastTilt = t;
                                            };
            // A slider value of zero stops zooming; any other value goes straight to the
            // single-argument StartZoom.
            PtzJoystick.ZoomSliderValueChanged += (s, a) =>
                                                      {
                                                          if (a.Value == 0)
                                                              _ptzCommandPreparer.StopCameraZoom();
                                                          else
                                                              _ptzCommandPreparer.StartZoom(a.Value);
                                                      };
        }

        /// <summary>
        /// Unsubscribes from the previous preparer first, so its capability changes no longer reach
        /// this panel. Capabilities already known are applied at once, and later changes arrive
        /// through the event. The argument must not be null, because its Capabilities are read
        /// immediately.
        /// </summary>
        public void SetPtzCommandPreparer(PtzCommandPreparer ptzCommandPreparer)
        {
            if (_ptzCommandPreparer != null)
                _ptzCommandPreparer.CapabilitiesChanged -= ProcessCapabilities;
            
            _ptzCommandPreparer = ptzCommandPreparer;
            if (_ptzCommandPreparer.Capabilities != null)
                ProcessCapabilities(_ptzCommandPreparer.Capabilities);
           
            _ptzCommandPreparer.CapabilitiesChanged += ProcessCapabilities;
        }

        public void SetSizeOfMoveToAndAreaZoomContainer(Size size)
        {
            PtzGrid.Width = size.Width;
            PtzGrid.Height = size.Height;
        }

        /// <summary>
        /// True only when capabilities are known and at least one toolbar function is supported.
        /// </summary>
        private bool IsToolbarRequired()
        {
            return _caps != null &&
                (_caps.HomePositionSupports ||
                _caps.WasherControlSupports ||
                _caps.WipersControlSupports ||
                _caps.InfraredLightSupports ||
                _caps.AutoFocusSupports ||
                _caps.ManualFocusSupports);
        }

        /// <summary>
        /// Unlike the other two checks, this returns true while no capabilities are known, so the
        /// joystick shows by default; once capabilities are known, step or continuous move support
        /// is enough.
        /// </summary>
        private bool IsJoystickRequired()
        {
            return _caps == null 
                || _caps.SupportedStepMoveDirections != PanTiltDirection.None
                || _caps.SupportedContiniousMoveDirections != PanTiltDirection.None;
        }

        private bool IsZoomSliderRequired()
        {
            return _caps != null && _caps.ZoomSupports;
        }


        /// <summary>
        /// _caps is assigned first because the Is*Required helpers below read the field, not the
        /// argument.
        /// </summary>
        private void ProcessCapabilities(PtzCapabilities caps)
        {
            _caps = caps;
            HomePosition.Visibility = caps.HomePositionSupports ? Visibility.Visible : Visibility.Collapsed;
            Washer.Visibility = caps.WasherControlSupports ? Visibility.Visible : Visibility.Collapsed;
            Wipers.Visibility = caps.WipersControlSupports ? Visibility.Visible : Visibility.Collapsed;
            Light.Visibility = caps.InfraredLightSupports ? Visibility.Visible : Visibility.Collapsed;
            AutoFocus.Visibility = caps.AutoFocusSupports ? Visibility.Visible : Visibility.Collapsed;
            FocusIn.Visibility = caps.ManualFocusSupports ? Visibility.Visible : Visibility.Collapsed;
            FocusOut.Visibility = caps.ManualFocusSupports ? Visibility.Visible : Visibility.Collapsed;

            // The show-toolbar button is always hidden here; only the toolbar grid follows
            // IsToolbarRequired.
            ShowToolbarPanelButton.Visibility = Visibility.Collapsed;
            ToolBarGrid.Visibility = IsToolbarRequired() ? Visibility.Visible : Visibility.Collapsed;

            PtzJoystick.IsZoomPanelVisible = IsZoomSliderRequired();
            PtzJoystick.IsJoystickVisible = IsJoystickRequired();
            MoveToAndAreaZoomBehavior.SetCapabilities(caps);

            _supportsZoom = caps.ZoomSupports;

            // The cross cursor marks the grid as a click target when move-to or area zoom is
            // supported; null restores the inherited cursor.
            PtzGrid.Cursor = caps.MoveToSupports || caps.AreaZoomSupports ? Cursors.Cross : null;
        }


        /// <summary>
        /// Marks double clicks handled so they are not routed further.
        /// </summary>
        private void bSuppress_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void HomePosition_Click(object sender, RoutedEventArgs e)
        {
            _ptzCommandPreparer.MoveToHome();
        }

        private void Wipers_Click(object sender, RoutedEventArgs e)
        {
            _ptzCommandPreparer.SwitchWiper();
        }

        private void Light_Click(object sender, RoutedEventArgs e)
        {
            _ptzCommandPreparer.SwitchInfraredLight();
        }

        private void Washer_Click(object sender, RoutedEventArgs e)
        {
            _ptzCommandPreparer.RunWasher();
        }

        private void AutoFocus_Click(object sender, RoutedEventArgs e)
        {
            _ptzCommandPreparer.SetAutoFocus();
        }

        /// <summary>
        /// Focus runs while the left button is held: press starts it in direction 1 or -1, release
        /// stops it, and each handler marks the event handled so it is not routed further.
        /// </summary>
        private void FocusIn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _ptzCommandPreparer.StopCameraFocus();
            e.Handled = true;
        }

        private void FocusIn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzCommandPreparer.StartFocus(1, SpeedStep, SpeedUpInterval);
            e.Handled = true;
        }

        private void FocusOut_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzCommandPreparer.StartFocus(-1, -SpeedStep, SpeedUpInterval);
            e.Handled = true;
        }

        private void FocusOut_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _ptzCommandPreparer.StopCameraFocus();
            e.Handled = true;
        }


        /// <summary>
        /// Shows the joystick again when movement or zoom is needed, and shows a collapsed toolbar
        /// again when it is needed; the toolbar button always ends up collapsed.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (IsJoystickRequired() || IsZoomSliderRequired())
                ((UIElement)PtzJoystick).Visibility = Visibility.Visible;

            ShowToolbarPanelButton.Visibility = Visibility.Collapsed;
            if (ShowToolbarPanelButton.Visibility == Visibility.Collapsed && ToolBarGrid.Visibility == Visibility.Collapsed
             && IsToolbarRequired())
                ToolBarGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Wheel zoom needs both camera zoom support and the AllowZoomByMouseWheel opt-in; the raw
        /// wheel delta is passed on together with SpeedStep.
        /// </summary>
        private void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!_supportsZoom || !_allowZoomByMouseWheel)
                return;
            _ptzCommandPreparer.StartZoomByMouseWheel(e.Delta, SpeedStep);
        }

        /// <summary>
        /// Forwards the selected rectangle to the preparer as an area zoom.
        /// </summary>
        private void OnOnAreaZoom(object sender, AreaZoomEventArgs e)
        {
            _ptzCommandPreparer.AreaZoom(e.Rect);
            
        }

        /// <summary>
        /// Forwards the chosen position to the preparer as a move-to target.
        /// </summary>
        private void OnOnMoveTo(object sender, MoveToEventArgs e)
        {
            _ptzCommandPreparer.MoveTo(e.PosX, e.PosY);
        }
    }
}
