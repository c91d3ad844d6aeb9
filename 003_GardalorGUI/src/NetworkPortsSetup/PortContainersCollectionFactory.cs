/*
 * Builds one NetworkPortDescription per descriptor, in descriptor order. The current value and the
 * externally-defined flag come from the dictionary when it has the descriptor's PortKey. A null
 * descriptor list yields an empty list.
 */
using System.Collections.Generic;

using Gardalor.RealTimeFrameProviding;

using Gardalor.GUI.NetworkPortsSetup.Model;
using ExternalNetworkPortInfo = Gardalor.RealTimeFrameProviding.ExternalNetworkPortInfo;

namespace Gardalor.GUI.NetworkPortsSetup
{
    public class PortContainersCollectionFactory
    {
        public static List<NetworkPortDescription> Create(Dictionary<int, ExternalNetworkPortInfo> externalNetworkPorts, 
            List<ExternalNetworkPortDescriptor> externalNetworkPortDescriptors)
        {
            if (externalNetworkPortDescriptors == null)
            {
                return new List<NetworkPortDescription>();
            }
            var result = new List<NetworkPortDescription>();
            foreach (var externalNetworkPortDescriptor in externalNetworkPortDescriptors)
            {
                // The dictionary must be non-null whenever descriptors are given, because it is
                // queried for every descriptor.
                if (externalNetworkPorts.ContainsKey(externalNetworkPortDescriptor.PortKey))
                {
                    result.Add(new NetworkPortDescription(externalNetworkPortDescriptor, externalNetworkPorts[externalNetworkPortDescriptor.PortKey]));
                }
                else
                {
                    // With no stored info, PortValue takes the default value, and
                    // IsExternallyDefined stays false.
                    result.Add(new NetworkPortDescription(externalNetworkPortDescriptor));
                }
            }
            return result;
        }
    }
}
