using System;
using GUISDK.Controls;

namespace GUISDK
{
    public interface IUserInteractiveService
    {
        void ShowInfo(string message);

        void ShowInfo(string format, params object[] args);

        void ShowError(string message);

        bool TryShowWaitInfo(string text, Func<IWaitDialogProgress, object> action);

        bool GetUserConfirmation(string message);

        bool GetAutoClosedUserConfirmation(string message, int timeoutSeconds);

        void ShowAutoClosedInfo(string message, int timeoutSeconds, string buttonText);
    }
}
