using System;
using System.Windows.Input;
using Gardalor.GUI.SelfDiagnostics.Models;
using Gardalor.SelfDiagnostics.Issues;

namespace Gardalor.GUI.IssueNotification
{
    /// <summary>
    /// Notification item view model, that supposes to be closed on <see cref="CloseNotificationCommand"/> invocation.
    /// </summary>
    internal class ClosableNotificationItemVm : NotificationItemVm
    {
        #region Events

        /// <summary>
        /// Occurs when close Notification command invoked.
        /// </summary>
        public event Action<ClosableNotificationItemVm> NotificationClosed;

        #endregion

        #region Constructors

        public ClosableNotificationItemVm(IssueCode code, NotificationDescription description) : base(code, description)
        {
            CloseNotificationCommand = new RelayCommand(CloseNotification);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Close notification command.
        /// </summary>
        public ICommand CloseNotificationCommand { get; }
        
        private void CloseNotification(object o)
        {
            NotificationClosed?.Invoke(this);
        }

        #endregion
    }
}
