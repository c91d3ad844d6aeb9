using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Macroscop;

namespace Gardalor.GUI.GardalorClient
{
    public class ClientWindow : IClientWindowContent, AuthorizationChecker, IDisposable
    {
        private IClientWindowHost _clientWindowHost;

        public ContentControl Content { get; } = new ContentControl();

        public void ClientRun()
        {
            _clientWindowHost?.ActivateWindow();
        }

        public void SetClientWindowHost(IClientWindowHost clientWindow)
        {
            _clientWindowHost = clientWindow;
        }

        public void OnHostLocationChanged(Rect windowBounds, WindowState windowState)
        {
        }

        public void OnHostSizeChanged(Size windowSize, Point windowLocation, WindowState windowState)
        {
        }

        public void OnHostStateChanged(Rect windowBounds, WindowState windowState)
        {
        }

        public void OnHostPreviewKeyDown(KeyEventArgs keyEventArgs)
        {
        }

        public void OnHostPreviewKeyUp(KeyEventArgs keyEventArgs)
        {
        }

        public void OnHostLostKeyboardFocus(KeyboardFocusChangedEventArgs keyboardFocusChangedEventArgs)
        {
        }

        public void CancelUserAlarm()
        {
        }

        public void StopSessionTimers()
        {
        }

        public void Dispose()
        {
            Content.Content = null;
        }
    }
}
