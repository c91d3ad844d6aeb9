using System;
using System.Windows;

namespace GUISDK.Helpers
{
    public static class Invoking
    {
        public static void BeginInvokeIfRequired(Action action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return;
            }

            dispatcher.BeginInvoke(action);
        }
    }
}
