/*
 * Parameterless callback type that returns a DiscoveryKit.
 */
using Gardalor.Discovery;

namespace Gardalor.RealTimeFrameProviding
{
    public delegate DiscoveryKit GetDiscoveryKitDelegate();
}
