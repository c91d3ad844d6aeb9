/*
 * Supplies network port descriptions and raises an event when they change.
 */
namespace Gardalor.GUI.NetworkPortsSetup
{
  using System;
  using System.Collections.Generic;
  using Gardalor.GUI.NetworkPortsSetup.Model;

  public interface INetworkPortsDescriptionsProvider
  {
    event EventHandler PortsDescriptionsChanged;

    IEnumerable<NetworkPortDescription> GetPortsDescriptions();
  }
}
