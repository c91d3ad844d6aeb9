using GUISDK.Helpers;

namespace Gardalor.GUI.Security.DigitalSignature
{
    public class SignatureInfoItemVm : BaseViewModel
    {
        public string Name
        {
            get { return NotifyPropertyGet(() => Name); }
            set { NotifyPropertySet(() => Name, value); }
        }

        public string Value
        {
            get { return NotifyPropertyGet(() => Value); }
            set { NotifyPropertySet(() => Value, value); }
        }
    }
}
