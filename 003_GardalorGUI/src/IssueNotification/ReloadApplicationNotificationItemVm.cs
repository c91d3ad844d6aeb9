using Gardalor.GUI.SelfDiagnostics.Models;
using Gardalor.SelfDiagnostics.Issues;

namespace Gardalor.GUI.IssueNotification
{
    internal class ReloadApplicationNotificationItemVm : NotificationItemVm
    {
        public ReloadApplicationNotificationItemVm(IssueCode code, NotificationDescription description) : base(code, description)
        {
        }
    }
}
