using System;
using System.Windows;

namespace Gardalor.GUI
{
    public interface IFullScreenController
    {
        event Action FullScreenClosed;

        event EventHandler<VideoViewerPresentedEventArgs> VideoViewerPresented;

        event Action PresentedElementHidden;

        UIElement PresentedUiElement { get; }

        void Present(UIElement element, bool closeOnEscape, bool autoHide = false, bool disposeOnHide = false);

        void Hide();
    }
}
