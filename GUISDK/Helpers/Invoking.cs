using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace GUISDK.Helpers
{
    public static class Invoking
    {
        private static bool _isPresentationLoaded;

        public static void BeginInvokeIfRequired(Action action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            // Without the presentation assembly there is no dispatcher to go to: the action runs here.
            if (!IsPresentationLoaded())
            {
                action();
                return;
            }

            BeginInvokeOnDispatcher(action);
        }

        public static void InvokeIfRequired(Action action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            if (!IsPresentationLoaded())
            {
                action();
                return;
            }

            InvokeOnDispatcher(action);
        }

        private static bool IsPresentationLoaded()
        {
            if (!_isPresentationLoaded)
            {
                _isPresentationLoaded = AppDomain.CurrentDomain.GetAssemblies()
                    .Any(assembly => assembly.GetName().Name == "PresentationFramework");
            }

            return _isPresentationLoaded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void BeginInvokeOnDispatcher(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return;
            }

            dispatcher.BeginInvoke(action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InvokeOnDispatcher(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return;
            }

            dispatcher.Invoke(action);
        }
    }
}
