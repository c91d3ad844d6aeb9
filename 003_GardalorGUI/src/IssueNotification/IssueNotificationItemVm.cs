using System;
using System.Windows.Input;
using Gardalor.GUI.SelfDiagnostics.Models;
using Gardalor.SelfDiagnostics.Issues;

namespace Gardalor.GUI.IssueNotification
{
    /// <summary>
    /// Issue notification item view model.
    /// </summary>
    internal class IssueNotificationItemVm : ClosableNotificationItemVm
    {
        #region Events

        /// <summary>
        /// Occurs when 'Open full description' action performed.
        /// </summary>
        public event Action<NotificationItemVm> FullDescriptionOpened;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes new instance of <see cref="IssueNotificationItemVm"/>.
        /// </summary>
        /// <param name="code">Issue code.</param>
        /// <param name="description">Description.</param>
        public IssueNotificationItemVm(IssueCode code, NotificationDescription description) : base(code, description)
        {
            OpenFullDescriptionCommand = new RelayCommand(OpenFullDescription);
        }

        #endregion


        #region Commands

        /// <summary>
        /// Open full description command.
        /// </summary>
        public ICommand OpenFullDescriptionCommand { get; }

        private void OpenFullDescription(object o)
        {
            FullDescriptionOpened?.Invoke(this);
        }

        #endregion
    }
}
