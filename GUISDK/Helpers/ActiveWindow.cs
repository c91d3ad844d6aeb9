using System.Windows;

namespace GUISDK.Helpers
{
    internal static class ActiveWindow
    {
        internal static Window Find()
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
    }
}
