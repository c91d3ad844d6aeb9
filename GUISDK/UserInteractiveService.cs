using System;
using System.Diagnostics;
using System.Windows;
using GUISDK.Controls;
using GUISDK.Controls.WaitDialog;
using GUISDK.Helpers;

namespace GUISDK
{
    public class UserInteractiveService : IUserInteractiveService
    {
        public void ShowInfo(string message)
        {
            ShowMessage(message, MessageBoxImage.Information);
        }

        public void ShowInfo(string format, params object[] args)
        {
            ShowMessage(string.Format(format, args), MessageBoxImage.Information);
        }

        public void ShowError(string message)
        {
            ShowMessage(message, MessageBoxImage.Error);
        }

        public bool TryShowWaitInfo(string text, Func<IWaitDialogProgress, object> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            var application = Application.Current;
            if (application != null)
            {
                if (!application.Dispatcher.CheckAccess())
                    return (bool)application.Dispatcher.Invoke(new Func<bool>(() => TryShowWaitInfo(text, action)));

                var window = new WaitInfoWindow(text);
                return window.TryRun(action);
            }

            try
            {
                action(null);
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("TryShowWaitInfo: {0}", ex);
                return false;
            }
        }

        public bool GetUserConfirmation(string message)
        {
            var application = Application.Current;
            if (application == null)
                return false;

            if (!application.Dispatcher.CheckAccess())
                return (bool)application.Dispatcher.Invoke(new Func<bool>(() => GetUserConfirmation(message)));

            var owner = AncestorHelper.FindActiveWindow();
            var result = owner != null
                ? MessageBox.Show(owner, message, owner.Title, MessageBoxButton.YesNo, MessageBoxImage.Question)
                : MessageBox.Show(message, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question);
            return result == MessageBoxResult.Yes;
        }

        public bool GetAutoClosedUserConfirmation(string message, int timeoutSeconds)
        {
            var application = Application.Current;
            if (application == null)
                return true;

            if (!application.Dispatcher.CheckAccess())
                return (bool)application.Dispatcher.Invoke(new Func<bool>(() => GetAutoClosedUserConfirmation(message, timeoutSeconds)));

            return new AutoClosedMessageWindow(message, timeoutSeconds, "Yes", "No", true).ShowAndWait();
        }

        public void ShowAutoClosedInfo(string message, int timeoutSeconds, string buttonText)
        {
            var application = Application.Current;
            if (application == null)
                return;

            if (!application.Dispatcher.CheckAccess())
            {
                application.Dispatcher.Invoke(new Action(() => ShowAutoClosedInfo(message, timeoutSeconds, buttonText)));
                return;
            }

            new AutoClosedMessageWindow(message, timeoutSeconds, string.IsNullOrEmpty(buttonText) ? "OK" : buttonText, null, true).ShowAndWait();
        }

        private static void ShowMessage(string message, MessageBoxImage image)
        {
            var application = Application.Current;
            if (application != null && !application.Dispatcher.CheckAccess())
            {
                application.Dispatcher.Invoke(new Action(() => ShowMessage(message, image)));
                return;
            }

            var owner = AncestorHelper.FindActiveWindow();
            if (owner != null)
            {
                MessageBox.Show(owner, message, owner.Title, MessageBoxButton.OK, image);
            }
            else
            {
                MessageBox.Show(message, string.Empty, MessageBoxButton.OK, image);
            }
        }
    }
}
