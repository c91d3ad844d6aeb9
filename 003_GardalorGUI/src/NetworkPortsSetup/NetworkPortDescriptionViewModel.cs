/*
 * Wraps one NetworkPortDescription for binding. Name, comment and port value pass straight through
 * to the model, so edits land in the same object that the setup view model reads when saving.
 * Availability is the only state held here, and it is set from check results. Default mode is the
 * inverse of IsExternallyDefined.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Gardalor.GUI.NetworkPortsSetup.Model;

namespace Gardalor.GUI.NetworkPortsSetup
{
    public class NetworkPortDescriptionViewModel : INotifyPropertyChanged
    {
        private bool _isPortAvailible;

        private readonly NetworkPortDescription _portDescription;

        public string LocalizedPortName
        {
            get { return _portDescription.LocalizedPortName; }
        }

        public string LocalizedComment
        {
            get { return _portDescription.LocalizedComment; }
        }

        public bool IsPortAvailible
        {
            get { return _isPortAvailible; }
            set
            {
                // Notification fires only on a real change, so repeated identical check results
                // raise nothing.
                if (value != _isPortAvailible)
                {
                    _isPortAvailible = value;
                    OnPropertyChanged("IsPortAvailible");
                }
            }
        }

        public bool IsUsingDefaultPort
        {
            get { return !_portDescription.IsExternallyDefined; }
            set
            {
                _portDescription.IsExternallyDefined = !value;
                // Choosing default copies PortDefaultValue through the PortValue property so the
                // bound value field updates. For example, a custom 8080 with default 554 becomes
                // 554. Leaving default mode keeps the current value for editing.
                if (!_portDescription.IsExternallyDefined)
                {
                    PortValue = _portDescription.PortDefaultValue;
                }
                OnPropertyChanged("IsUsingDefaultPort");
            }
        }

        public int PortValue
        {
            get { return _portDescription.PortValue; }
            set
            {
                // Returning early on an equal value avoids raising PropertyChanged when the
                // binding writes back the value it just read.
                if (value == _portDescription.PortValue)
                {
                    return;
                }
                _portDescription.PortValue = value;
                OnPropertyChanged("PortValue");
            }
        }

        public NetworkPortDescriptionViewModel(NetworkPortDescription networkPortDescriptor)
        {
            _portDescription = networkPortDescriptor;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
