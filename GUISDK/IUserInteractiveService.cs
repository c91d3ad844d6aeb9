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
    }
}
