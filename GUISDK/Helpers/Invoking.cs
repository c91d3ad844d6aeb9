using System;
using System.Windows;

namespace GUISDK.Helpers
{
    public static class Invoking
    {
        public static void BeginInvokeIfRequired(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.BeginInvoke(action);
        }
    }
}
