using System;
using System.Collections.Generic;
using System.Linq;
using GUISDK.Helpers;

namespace Gardalor.Action_
{
    /// <summary>
    /// SMS action settings being edited: each change is written straight into the action.
    /// </summary>
    public class SmsActionSettingsVm : BaseViewModel
    {
        private readonly SendSMSAction _action;

        public SmsActionSettingsVm(SendSMSAction action)
        {
            _action = action ?? throw new ArgumentNullException(nameof(action));
        }

        public List<string> Modems
        {
            get { return _action.Modems?.Select(m => string.IsNullOrEmpty(m.modelName) ? m.portName : m.modelName).ToList() ?? new List<string>(); }
        }

        public int ModemIndex
        {
            get { return _action.ModemIndex; }
            set
            {
                _action.ModemIndex = value;
                OnPropertyChanged(nameof(ModemIndex));
            }
        }

        public string PhoneNumber
        {
            get { return _action.PhoneNumber; }
            set
            {
                _action.PhoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
            }
        }

        public string SmsMessage
        {
            get { return _action.SmsMessage; }
            set
            {
                _action.SmsMessage = value;
                OnPropertyChanged(nameof(SmsMessage));
            }
        }
    }
}
