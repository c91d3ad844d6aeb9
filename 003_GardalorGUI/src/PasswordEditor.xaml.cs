/*
 * Password change form. OK validates the new password locally, asks the PasswordHelper service to
 * change it, and on success reports this and raises Closed with true. Cancel raises Closed with
 * false. Any validation or service error is shown as a warning, and the form stays open.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using GUISDK;

namespace Gardalor.GUI
{
    public partial class PasswordEditor : StackPanel
    {
        public bool DialogResult { get; set; }
        
        public event Action<bool> Closed;
        
        public PasswordEditor()
        {
            InitializeComponent();
        }

        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            string message;
            if (!ValidateNewPassword(out message))
            {
                McMessageBox.Show(this, message, string.Empty, McMessageBoxButton.OK, MessageBoxType.Warning);
                return;
            }
            // The service signals success with a null or empty string; any other value is the
            // message shown to the user.
            var result = ServiceLocator.GetInstance().GetService<PasswordHelper>().ChangePassword(PbOld.Password, PbNew.Password);
            if (String.IsNullOrEmpty(result))
            {
                DialogResult = true;
                McMessageBox.Show(this, Localization.Strings.GUI.PasswordEditor.ChangedSuccessfully, string.Empty, McMessageBoxButton.OK, MessageBoxType.Info);
                Close();
                return;
            }
            McMessageBox.Show(this, result, string.Empty, McMessageBoxButton.OK, MessageBoxType.Warning);
        }

        private void Close()
        {
            var closedHandler = Closed;
            if (closedHandler != null)
            {
                closedHandler(DialogResult);
            }
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        public bool ValidateNewPassword(out string message)
        {
            // The empty check runs first, so a blank new password reports empty even when the
            // confirmation is also blank. The old password is not checked here; it is only passed
            // to the service.
            if (String.IsNullOrEmpty(PbNew.Password))
            {
                message = Localization.Strings.GUI.PasswordEditor.EmptyPassword;
                return false;
            }
            if (PbNew.Password != PbConfirm.Password)
            {
                message = Localization.Strings.GUI.PasswordEditor.PasswordMismatch;
                return false;
            }
            message = string.Empty;
            return true;
        }
    }
}
