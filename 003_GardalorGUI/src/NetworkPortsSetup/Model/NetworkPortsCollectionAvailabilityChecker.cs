/*
 * Checks a set of ports in parallel using one single-port checker from the factory. It starts a
 * task per description and waits up to 4000 ms for all of them together. Each result is recorded
 * in a map keyed by description and forwarded as PortChecked. After the wait,
 * AllPortsUnavailableEvent fires if every recorded port is unavailable. The map persists between
 * calls, so ports from earlier runs also count toward that test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Gardalor.GUI.NetworkPortsSetup.Model
{
    public class NetworkPortsCollectionAvailabilityChecker
    {
        public event EventHandler<NetworkPortCheckedEventArgs> PortChecked;

        public event EventHandler AllPortsUnavailableEvent;

        private const int PortCheckingTaskTimeout = 4000;

        private readonly Dictionary<NetworkPortDescription, bool> _portsDescriptionsToAvailabilityMap = new Dictionary<NetworkPortDescription, bool>();
        private readonly object _mapLock = new object();
        private readonly INetworkPortAvailabilityCheckerFactory _portAvailabilityCheckerFactory;

        public NetworkPortsCollectionAvailabilityChecker(INetworkPortAvailabilityCheckerFactory portAvailabilityCheckerFactory)
        {
            _portAvailabilityCheckerFactory = portAvailabilityCheckerFactory;
        }

        public void CheckNetworkPortsAvailibility(IEnumerable<NetworkPortDescription> portsDescriptions)
        {
            var tasks = new List<Task>();
            var portsChecker = _portAvailabilityCheckerFactory.Create();

            // A fresh checker is created and subscribed for each call, so its results flow into
            // the map and on to PortChecked.
            portsChecker.PortChecked += RaisePortCheckedEvent;

            foreach (var portDescription in portsDescriptions)
            {
                var localPortDescription = portDescription;

                lock (_mapLock)
                {
                    if (!_portsDescriptionsToAvailabilityMap.ContainsKey(localPortDescription))
                    {
                        // Only ports not yet recorded are seeded as available. A port whose task has
                        // not reported by the timeout therefore counts as available, or keeps its
                        // result from an earlier run.
                        _portsDescriptionsToAvailabilityMap[localPortDescription] = true;
                    }
                }
                
                var task = Task.Factory.StartNew(() => portsChecker.CheckNetworkPortAvailibility(localPortDescription));
                tasks.Add(task);
            }

            // WaitAll returns after 4000 ms even if tasks are still running. Those tasks keep
            // going and may still report after this method has returned.
            Task.WaitAll(tasks.ToArray(), PortCheckingTaskTimeout);

            if (IsAllPortsUnavailable())
            {
                if (AllPortsUnavailableEvent != null)
                {
                    AllPortsUnavailableEvent(this, null);
                }
            }
        }

        private void RaisePortCheckedEvent(object sender, NetworkPortCheckedEventArgs e)
        {
            // The latest result overwrites the entry. The lookup goes through Equals, so it
            // matches on PortKey and PortDefaultValue.
            lock (_mapLock)
            {
                _portsDescriptionsToAvailabilityMap[e.PortDescription] = e.IsPortAvailable;
            }
            if (PortChecked != null)
            {
                PortChecked(sender, e);
            }
        }

        private bool IsAllPortsUnavailable()
        {
            // All returns true for an empty map, so if no port was ever recorded the
            // all-unavailable event still fires.
            lock (_mapLock)
            {
                return _portsDescriptionsToAvailabilityMap.Values.All(isPortAvailable => !isPortAvailable);
            }
        }
    }
}
