/*
 * Hosts the settings for MailSendScheduledReportAction by clearing MainPanel after XAML
 * initialization and placing a fresh ScheduledReportSettingsControl in it.
 */
using System.Windows.Controls;
using Gardalor.Action_;

namespace Gardalor.GUI.Action_
{
    [RegisterSettingsControl(typeof(MailSendScheduledReportAction))]
    public partial class SendScheduledReportActionSettingsControl
    {
        public SendScheduledReportActionSettingsControl()
        {
            InitializeComponent();
            MainPanel.Children.Clear();
            var settingsControl = new ScheduledReportSettingsControl();
            MainPanel.Children.Add(settingsControl);
        }
    }
}
