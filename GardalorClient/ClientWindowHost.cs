using System;
using System.ComponentModel;
using System.Windows;
using Gardalor;
using Gardalor.GUI;

namespace GardalorClient
{
    public class ClientWindowHost : Window, IClientWindowHost
    {
        private readonly IClientWindowContent _content;
        private readonly IClientTerminator _clientTerminator;
        private readonly AppTerminator _appTerminator;
        private bool _windowedMode = true;

        public ClientWindowHost(IClientWindowContent content, IClientTerminator clientTerminator, AppTerminator appTerminator, string title)
        {
            _content = content ?? throw new ArgumentNullException(nameof(content));
            _clientTerminator = clientTerminator ?? throw new ArgumentNullException(nameof(clientTerminator));
            _appTerminator = appTerminator ?? throw new ArgumentNullException(nameof(appTerminator));

            Title = title;
            Content = content.Content;
            content.SetClientWindowHost(this);

            LocationChanged += (s, e) => OnBoundsChanged();
            SizeChanged += (s, e) =>
            {
                OnBoundsChanged();
                _content.OnHostSizeChanged(e.NewSize, new Point(Left, Top), WindowState);
            };
            StateChanged += (s, e) => _content.OnHostStateChanged(RestoreBounds, WindowState);
            PreviewKeyDown += (s, e) => _content.OnHostPreviewKeyDown(e);
            PreviewKeyUp += (s, e) => _content.OnHostPreviewKeyUp(e);
            LostKeyboardFocus += (s, e) => _content.OnHostLostKeyboardFocus(e);
        }

        public void ActivateWindow()
        {
            if (!IsVisible)
                Show();

            Gardalor.GUIcommon.BringWindowToForeground(this);
            Activate();
        }

        public void SetWindowSizeVirtualDisplayPositionStyle(int clientCreatedOnMonitor, bool multiMonitoringMode, bool windowedMode, ClientWindowOptionsProvider clientWindowOptionsProvider)
        {
            _windowedMode = windowedMode && !multiMonitoringMode;
            WindowStartupLocation = WindowStartupLocation.Manual;

            if (!_windowedMode)
            {
                var screens = System.Windows.Forms.Screen.AllScreens;
                var screen = clientCreatedOnMonitor >= 0 && clientCreatedOnMonitor < screens.Length
                    ? screens[clientCreatedOnMonitor]
                    : System.Windows.Forms.Screen.PrimaryScreen;
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
                WindowState = WindowState.Normal;
                Left = screen.Bounds.Left;
                Top = screen.Bounds.Top;
                Width = screen.Bounds.Width;
                Height = screen.Bounds.Height;
                return;
            }

            WindowStyle = WindowStyle.SingleBorderWindow;
            ResizeMode = ResizeMode.CanResize;
            if (clientWindowOptionsProvider != null && clientWindowOptionsProvider.WindowWidth > 0 && clientWindowOptionsProvider.WindowHeight > 0)
            {
                Left = clientWindowOptionsProvider.WindowLeftPos;
                Top = clientWindowOptionsProvider.WindowTopPos;
                Width = clientWindowOptionsProvider.WindowWidth;
                Height = clientWindowOptionsProvider.WindowHeight;
                WindowState = clientWindowOptionsProvider.WindowMaximized ? WindowState.Maximized : WindowState.Normal;
            }
            else
            {
                var workArea = SystemParameters.WorkArea;
                Left = workArea.Left;
                Top = workArea.Top;
                Width = workArea.Width;
                Height = workArea.Height;
                WindowState = WindowState.Maximized;
            }
        }

        public bool SetFocusOnMainWindowIfPossible()
        {
            if (!IsVisible || WindowState == WindowState.Minimized)
                return false;

            if (!IsActive)
                Activate();
            return Focus() || IsKeyboardFocusWithin;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!_appTerminator.IsTerminating)
            {
                e.Cancel = true;
                _clientTerminator.ExitByUser();
            }
            base.OnClosing(e);
        }

        private void OnBoundsChanged()
        {
            if (IsLoaded && _windowedMode)
                _content.OnHostLocationChanged(RestoreBounds, WindowState);
        }
    }
}
