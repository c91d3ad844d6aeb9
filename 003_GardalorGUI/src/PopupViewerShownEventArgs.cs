using System;
using System.Windows;

namespace Gardalor.GUI
{
    public class PopupViewerShownEventArgs : EventArgs
    {
        public PopupViewerShownEventArgs(FrameworkElement popupViewerFrame)
        {
            PopupViewerFrame = popupViewerFrame;
        }

        public FrameworkElement PopupViewerFrame { get; }
    }
}
