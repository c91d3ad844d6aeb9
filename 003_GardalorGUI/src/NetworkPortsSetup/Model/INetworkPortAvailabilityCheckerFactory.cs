/*
 * Factory contract whose Create returns a network port availability checker.
 */
namespace Gardalor.GUI.NetworkPortsSetup.Model
{
  public interface INetworkPortAvailabilityCheckerFactory
  {
    INetworkPortAvailabilityChecker Create();
  }
}
