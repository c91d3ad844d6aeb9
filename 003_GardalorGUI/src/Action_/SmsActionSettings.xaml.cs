using Localization;

namespace Gardalor.GUI.Action_
{
    public partial class SmsActionSettings
    {
        public SmsActionSettings()
        {
            InitializeComponent();
            ModemLabel.Text = Strings.Common.Action.SMSGSMModemLabel;
            PhoneNumberLabel.Text = Strings.Common.Action.SMSTelephoneNumber;
            MessageLabel.Text = Strings.Common.Action.SMSText;
        }
    }
}
