/*
 * Hosts the port setup screen. Initialize must be called before the window is used. It builds a
 * collection checker from the given factory, a message-box service tied to this window, and the
 * setup view model, which becomes the DataContext. When the view model saves, the window re-raises
 * the ports as its own PortsSaved event and then closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Gardalor.GUI.NetworkPortsSetup.Model;
using Gardalor.GUI.NetworkPortsSetup.ViewModel;

using NetworkPortInfo = Gardalor.RealTimeFrameProviding.ExternalNetworkPortInfo;

namespace Gardalor.GUI.NetworkPortsSetup
{
    public partial class NetworkPortsSetupWindow : Window
    {
        public event EventHandler<EventArg<Dictionary<int, NetworkPortInfo>>> PortsSaved;

        public NetworkPortsSetupWindow()
        {
            InitializeComponent();
        }

        public void Initialize(INetworkPortAvailabilityCheckerFactory portCheckerFactory, 
            IEnumerable<NetworkPortDescription> portsDescriptionsProvider)
        {
            var availibilityChecker = new NetworkPortsCollectionAvailabilityChecker(portCheckerFactory);

            var messageBoxServiceProvider = new MessageBoxServiceProvider();

            var setupViewModel = new NetworkPortsSetupViewModel(availibilityChecker, portsDescriptionsProvider,
                messageBoxServiceProvider);
            // The lambda forwards the view model's dictionary unchanged, so the view model never
            // references the window.
            setupViewModel.PortsSaved += (s, o) => { NotifySettingsSaved(o); };
            DataContext = setupViewModel;
        }

        public void NotifySettingsSaved(Dictionary<int, NetworkPortInfo> ports)
        {
            var handler = PortsSaved;
            if (handler != null)
            {
                handler.Invoke(this, new EventArg<Dictionary<int, NetworkPortInfo>>(ports));
            }
            // Close runs even when nothing is subscribed, so every save ends the dialog.
            Close();
        }
    }
}
