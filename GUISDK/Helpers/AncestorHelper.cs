using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace GUISDK.Helpers
{
    public static class AncestorHelper
    {
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            var parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
                parent = VisualTreeHelper.GetParent(parent);
            return (T)parent;
        }

        public static T FindAncestor<T>(DependencyObject current) where T : DependencyObject
        {
            return VisualExtensions.FindAncestor<T>(current);
        }

        public static Window FindActiveWindow()
        {
            var application = Application.Current;
            if (application == null || !application.Dispatcher.CheckAccess())
                return null;

            foreach (Window window in application.Windows)
            {
                if (window.IsVisible && window.IsActive)
                    return window;
            }

            var mainWindow = application.MainWindow;
            return mainWindow != null && mainWindow.IsVisible ? mainWindow : null;
        }

        public static IntPtr FindActiveWindowHandle()
        {
            var window = FindActiveWindow();
            return window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
        }
    }
}
