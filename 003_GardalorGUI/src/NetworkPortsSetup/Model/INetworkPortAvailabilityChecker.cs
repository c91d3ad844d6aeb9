/*
 * Checks a described network port and reports the outcome through the PortChecked event.
 */
namespace Gardalor.GUI.NetworkPortsSetup.Model
{
  using System;

  public interface INetworkPortAvailabilityChecker
  {
    event EventHandler<NetworkPortCheckedEventArgs> PortChecked;

    void CheckNetworkPortAvailibility( NetworkPortDescription portDescription );
  }
}
