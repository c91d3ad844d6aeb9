/*
 * Declares a service for information, yes-or-no, wait and auto-closing dialogs. Each call returns
 * either the user's answer or whether the wrapped action finished.
 */
using System;
using GUISDK.Controls;

namespace Gardalor.GUI
{
    public interface IMessageBoxServiceProvider
    {
        void ShowInfo(string message);
        void ShowInfo(string message, MessageBoxType messageBoxType);
        bool AskInfo(string message);

        bool WaitDialogWithTryCatch(WaitDialog.WaitDialogAction action);
        bool ShowWaitDialog(string statusText, WaitDialog.WaitDialogAction action);

        /// <summary>
        /// The result is a nullable bool rather than a plain one.
        /// </summary>
        Nullable<bool> ShowAutoCloseDialog(string dialogTitle, string text, MessageBoxType messageBoxType, int timeoutSec, bool isOnlyYesDialog);
    }
}
