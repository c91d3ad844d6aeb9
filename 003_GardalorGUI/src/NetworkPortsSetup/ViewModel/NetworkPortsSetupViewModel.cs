/*
 * Drives the port setup screen. Each port description is wrapped in a row view model, availability
 * checks run on request, and on save the chosen ports are published keyed by PortKey. A check
 * disables the screen and runs the collection checker inside a wait dialog. It then reads the row
 * flags that OnPortChecked updated from checker events and shows one summary message. Rows and
 * save share the same description objects, so values edited in a row are what gets saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using RealTimePort = Gardalor.RealTimeFrameProviding.ExternalNetworkPortInfo;

using Gardalor.GUI.NetworkPortsSetup;
using Gardalor.GUI.NetworkPortsSetup.Model;
using Localization;

namespace Gardalor.GUI.NetworkPortsSetup.ViewModel
{
    public class NetworkPortsSetupViewModel : INotifyPropertyChanged
    {
        public event EventHandler<Dictionary<int, RealTimePort>> PortsSaved;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (value == _isEnabled)
                {
                    return;
                }
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public ICommand SavePorts { get; private set; }

        public ICommand PortsAvailabilityCheck { get; private set; }

        public ObservableCollection<NetworkPortDescriptionViewModel> PortsDescriptionsCollection { get; private set; }

        private bool _isEnabled = true;

        private readonly IEnumerable<NetworkPortDescription> _portsDescriptions;

        private readonly NetworkPortsCollectionAvailabilityChecker _portsCollectionChecker;

        private readonly IMessageBoxServiceProvider _messageBoxServiceProvider;

        internal NetworkPortsSetupViewModel(
            NetworkPortsCollectionAvailabilityChecker portsCollectionChecker, 
            IEnumerable<NetworkPortDescription> portsDescriptions, 
            IMessageBoxServiceProvider messageBoxServiceProvider)
        {
            _portsCollectionChecker = portsCollectionChecker;
            // Subscribed once for the view model's lifetime, so every port result from any later
            // check updates its row.
            _portsCollectionChecker.PortChecked += OnPortChecked;
            _messageBoxServiceProvider = messageBoxServiceProvider;

            _portsDescriptions = portsDescriptions;

            PortsDescriptionsCollection = new ObservableCollection<NetworkPortDescriptionViewModel>();
            foreach (var portDescription in _portsDescriptions)
            {
                PortsDescriptionsCollection.Add(new NetworkPortDescriptionViewModel(portDescription));
            }

            SavePorts = new RelayCommand(OnSavePortsCommand);
            PortsAvailabilityCheck = new RelayCommand(OnPortsAvaliabilityCheckCommand);
        }

        private void OnPortChecked(object sender, NetworkPortCheckedEventArgs networkPortCheckedEventArgs)
        {
            // Rows are matched by localized name. Single throws if no row or more than one row
            // carries that name, so names must be unique among the ports. This handler can run on
            // a task thread, because the checks run in tasks.
            PortsDescriptionsCollection
                .Single(x => x.LocalizedPortName == networkPortCheckedEventArgs.PortDescription.LocalizedPortName)
                .IsPortAvailible = networkPortCheckedEventArgs.IsPortAvailable;
        }

        private void OnPortsAvaliabilityCheckCommand(object obj)
        {
            try
            {
                // The screen is disabled during the check. The finally block re-enables it even if
                // the wait dialog or the message box throws.
                IsEnabled = false;
                bool areAllPortsAvailible;

                using (var dialog = new WaitDialog(null, Strings.GUI.SetupNetworkPorts.CheckPortsAvailibilityTitle, WaitDialogWorkFunc))
                {
                    dialog.Run();
                }

                // Results are read after the dialog block ends. Rows start with IsPortAvailible
                // false, so a port that never reported counts as closed and the summary reports
                // that some ports are closed.
                areAllPortsAvailible = CheckAllPortsAvailibility();
                ShowResultWindow(areAllPortsAvailible);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        private object WaitDialogWorkFunc(WaitDialogHost host)
        {
            // The checks run on _portsDescriptions, the same objects the rows wrap, which is what
            // lets OnPortChecked find the matching row by name.
            _portsCollectionChecker.CheckNetworkPortsAvailibility(_portsDescriptions);
            return null;
        }

        private bool CheckAllPortsAvailibility()
        {
            // All returns true for an empty collection, so with no ports the summary says all
            // ports are available.
            return PortsDescriptionsCollection
                .All(portContainer => portContainer.IsPortAvailible);
        }

        private void ShowResultWindow(bool isCheckSuccessfull)
        {
            var messageToDisplay = isCheckSuccessfull
                ? Strings.GUI.SetupNetworkPorts.AllPortsAvailable
                : Strings.GUI.SetupNetworkPorts.SomePortsClosed;
            _messageBoxServiceProvider.ShowInfo(messageToDisplay);
        }

        private void OnSavePortsCommand(object obj)
        {
            var userDefinedPorts = GetUserDefinedPorts();
            // With no subscriber the save command has no visible effect and the window stays open.
            if (PortsSaved != null)
            {
                PortsSaved.Invoke(this, userDefinedPorts);
            }
        }

        private Dictionary<int, RealTimePort> GetUserDefinedPorts()
        {
            // ToDictionary throws ArgumentException if two descriptions share a PortKey. Each
            // entry pairs the current PortValue with the IsExternallyDefined flag, so a port in
            // default mode is saved with its default value and false.
            return _portsDescriptions.ToDictionary(
                portSetupContainer => portSetupContainer.PortKey, 
                portSetupContainer => new RealTimePort(portSetupContainer.PortValue, portSetupContainer.IsExternallyDefined));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
