using System;
using System.Windows;

namespace Gardalor.GUI
{
    public class VideoViewerPresentedEventArgs : EventArgs
    {
        public VideoViewerPresentedEventArgs(UIElement presentedElement)
        {
            PresentedElement = presentedElement;
        }

        public UIElement PresentedElement { get; }
    }
}
