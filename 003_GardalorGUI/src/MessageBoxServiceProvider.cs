/*
 * Routes info, confirmation, wait and auto-closing dialogs to the GUISDK helpers behind
 * IMessageBoxServiceProvider. Each wait dialog is attached to the active window, run, and disposed
 * by its using block. Its Result is then unboxed as the bool the method returns.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GUISDK.Controls;

namespace Gardalor.GUI
{
	public class MessageBoxServiceProvider : IMessageBoxServiceProvider
	{
		public void ShowInfo(string message)
		{
			GUIcommon.ShowInfo(message);
		}

		/// <summary>
		/// Uses the localized information title and a single OK button; only the icon style follows
		/// messageBoxType.
		/// </summary>
		public void ShowInfo(string message, MessageBoxType messageBoxType)
		{
			GUIcommon.ShowInfo(message, Localization.Strings.GUI.GUIcommon.InformationTitle, McMessageBoxButton.OK, messageBoxType);
		}

		public bool AskInfo(string message)
		{
			return GUIcommon.ConfirmDlg(message);
		}

		/// <summary>
		/// Wraps the action so that a normal return yields true and any exception yields false. The
		/// status text is always the localized connecting-to-server string.
		/// </summary>
		public bool WaitDialogWithTryCatch(WaitDialog.WaitDialogAction action)
		{
			using (var result = new WaitDialog(GUIcommon.FindActiveWindow(), Localization.Strings.Configurator.ConfiguratorMain.ConnectingToServer,
			                            host =>
			                            	{
			                            		try
			                            		{
			                            			action.Invoke(host);
			                            			return true;
			                            		}
			                            		catch (Exception)
			                            		{
			                            			return false;
			                            		}
			                            	}))
			{
				result.Run();
				return (bool)result.Result;
			}
		}

		/// <summary>
		/// The action is passed through unwrapped, so the dialog's Result must already hold a bool
		/// for the cast after Run to succeed.
		/// </summary>
		public bool ShowWaitDialog(string statusText, WaitDialog.WaitDialogAction action)
		{
			using (var result = new WaitDialog(GUIcommon.FindActiveWindow(), statusText, action))
			{
				result.Run();
				return (bool)result.Result;
			}
		}

		public bool? ShowAutoCloseDialog(string dialogTitle, string text, MessageBoxType messageBoxType, int timeoutSec, bool isOnlyYesDialog)
		{
			var textBlock = new TextBlock {Text = text, Style = GUISDK.Themes.StyleDictionary.DarkMediumTextBlockStyle};
			var icon = GetIconForMessageBoxType(messageBoxType);

			var dialog = new AutoCloseDialog(dialogTitle, textBlock, icon, timeoutSec, isOnlyYesDialog, Localization.Strings.Common.DialogOkValue, Localization.Strings.Common.DialogNoValue, true);
			dialog.ShowDialog();

			return dialog.DialogResult;
		}

        /// <summary>
        /// Warning and Question get their matching system icons; every other type falls back to the
        /// information icon.
        /// </summary>
        private System.Drawing.Icon GetIconForMessageBoxType(MessageBoxType type)
        {
            switch (type)
            {
                case MessageBoxType.Warning:
                    return SystemIcons.Warning;
                case MessageBoxType.Question:
                    return SystemIcons.Question;
                default:
                    return SystemIcons.Information;
            }
        }
    }
}
