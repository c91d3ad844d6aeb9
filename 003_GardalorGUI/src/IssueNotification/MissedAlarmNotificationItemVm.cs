/*
 * A closable notification item tied to the missed-alarms issue code. It exposes a command that
 * raises MissedAlarmLogOpened and passes along the item itself, so a listener knows which
 * notification asked for the log.
 */
using System;
using System.Windows.Input;
using Gardalor.GUI.SelfDiagnostics.Models;
using Gardalor.SelfDiagnostics.Issues;

namespace Gardalor.GUI.IssueNotification
{
    class MissedAlarmNotificationItemVm :ClosableNotificationItemVm
    {
        public event Action<MissedAlarmNotificationItemVm> MissedAlarmLogOpened;

        public ICommand MissedAlarmLogOpenedCommand { get; }

        public MissedAlarmNotificationItemVm (NotificationDescription description)
            : base(IssueCode.MissedAlarmsInLastSession, description)
        {
            MissedAlarmLogOpenedCommand = new RelayCommand(OpenMissedAlarmLog);
        }

        private void OpenMissedAlarmLog(object o)
        {
            // The command parameter is ignored, and if there is no subscriber nothing happens.
            MissedAlarmLogOpened?.Invoke(this);
        }
    }
}
