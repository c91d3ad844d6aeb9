using System;
using System.Windows.Input;
using Gardalor.GUI.SelfDiagnostics.Models;
using Gardalor.SelfDiagnostics.Issues;

namespace Gardalor.GUI.IssueNotification
{
    /// <summary>
    /// Notification item view model for missed doorphone call.
    /// </summary>
    internal class MissedDoorphoneCallNotificationItemVm : ClosableNotificationItemVm
    {
        #region Events

        /// <summary>
        /// Raised when Open missed doorphone call log is invoked.
        /// </summary>
        public event Action<MissedDoorphoneCallNotificationItemVm> MissedDoorphoneCallLogOpened;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes new instance of <see cref="MissedDoorphoneCallNotificationItemVm"/>.
        /// </summary>
        /// <param name="description">Notification description.</param>
        public MissedDoorphoneCallNotificationItemVm(NotificationDescription description) : base(IssueCode.MissedDoorphoneCall, description)
        {
            OpenMissedDoorphoneLogCommand = new RelayCommand(OpenMissedCallDoorphoneLog);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Open missed doorphone call log command.
        /// </summary>
        public ICommand OpenMissedDoorphoneLogCommand { get; }

        private void OpenMissedCallDoorphoneLog(object o)
        {
            MissedDoorphoneCallLogOpened?.Invoke(this);
        }
        #endregion
    }
}
