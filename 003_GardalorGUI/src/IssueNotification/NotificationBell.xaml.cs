namespace Gardalor.GUI.IssueNotification
{
    internal partial class NotificationBell
    {
        public NotificationBell()
        {
            InitializeComponent();
        }
    }
}
