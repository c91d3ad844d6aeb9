/*
 * Discovery contracts: a finder that raises DeviceFound between StartSearch and StopSearch, a
 * container pairing a finder with the verificator that identifies what it finds, and a kit that
 * gathers these pairs with a shared NetworkCredential.
 */
using System;

using System.Net;

using System.Collections.Generic;

namespace Gardalor.Discovery
{
    public interface IDeviceFinder
    {
        string Name { get; }

        void StartSearch();

        void StopSearch();

        event EventHandler<DeviceFoundArgs> DeviceFound;
    }

    public class DiscoveryToolsContainer
    {
        public IDeviceFinder Finder { get; private set; }
        public IDeviceVerificator Verificator { get; private set; }

        public DiscoveryToolsContainer(IDeviceFinder finder, IDeviceVerificator identifier)
        {
            Finder = finder;
            // The constructor's identifier argument becomes Verificator.
            Verificator = identifier;
        }
    }

    public class DiscoveryKit
    {
        public NetworkCredential AuthInformation { get; set; }

        private readonly List<DiscoveryToolsContainer> _tools = new List<DiscoveryToolsContainer>();

        public List<DiscoveryToolsContainer> GetTools()
        {
            // Returns the live list, so callers' changes show in the kit.
            return _tools;
        }

        public void AddTools(IDeviceFinder finder, IDeviceVerificator verificator)
        {
            _tools.Add(new DiscoveryToolsContainer(finder, verificator));
        }
    }
}
