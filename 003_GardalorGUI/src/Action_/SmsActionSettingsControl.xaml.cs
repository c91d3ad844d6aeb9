/*
 * Shows the settings for a SendSMSAction by wrapping it in an SmsActionSettingsVm and replacing
 * the control's content with an SmsActionSettings view bound to that view model.
 */
using System.Windows;

namespace Gardalor.GUI.Action_
{
    [RegisterSettingsControl(typeof(Gardalor.Action_.SendSMSAction))]
    public partial class SendSmsActionSettingsControl
    {
        public SendSmsActionSettingsControl()
        {
            InitializeComponent();
            DataContextChanged += UserControlDataContextChanged;
        }

        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            var sendSMSAction = eventArgs.NewValue as Gardalor.Action_.SendSMSAction;
            // Other data context values keep the existing content; each new SendSMSAction gets a
            // new view and view model.
            if (sendSMSAction == null)
                return;

            var viewModel = new Gardalor.Action_.SmsActionSettingsVm(sendSMSAction);
            var smsActionSettings = new SmsActionSettings { DataContext = viewModel };
            Content = smsActionSettings;
        }
    }
}
