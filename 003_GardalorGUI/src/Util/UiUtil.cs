using System;
using System.Windows;

namespace Gardalor.Util
{
    public static class UiUtil
    {
        public static void InvokeQuitApplication()
        {
            var application = Application.Current;
            if (application == null)
            {
                Environment.Exit(0);
                return;
            }

            application.Dispatcher.BeginInvoke(new Action(() => application.Shutdown(0)));
        }
    }
}
