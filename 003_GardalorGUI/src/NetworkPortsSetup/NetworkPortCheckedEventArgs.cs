/*
 * The outcome of one port check: the port that was tested and whether it passed.
 */
using Gardalor.GUI.NetworkPortsSetup.Model;

namespace Gardalor.GUI.NetworkPortsSetup
{
    public class NetworkPortCheckedEventArgs
    {
        public NetworkPortDescription PortDescription { get; set; }

        public bool IsPortAvailable { get; set; }
    }
}
