/*
 * Tests one port per call against a fixed device address and address family. The test depends on
 * protocol and direction: a remote TCP port must accept a connection, a remote UDP port must pass
 * a UDP connect, and a local TCP or UDP port must be bindable on the wildcard address. Every call
 * ends by raising PortChecked from the finally block, so the subscriber hears about each port even
 * when its test throws. Socket errors mark the port unavailable silently. Other exceptions also
 * mark it unavailable and are logged with protocol, direction and value.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Gardalor.GUI.NetworkPortsSetup.Model
{
    public class NetworkPortAvailableChecker : INetworkPortAvailabilityChecker
    {
        public event EventHandler<NetworkPortCheckedEventArgs> PortChecked;

        /// <summary>
        /// This value in milliseconds is applied as the send and receive timeout only; the connect
        /// and bind calls below are not bounded by it.
        /// </summary>
        private const int PortCheckingTimeout = 3000;

        private readonly string _deviceAddress;

        private readonly AddressFamily _addressFamily;

        private readonly IPAddress _localAddress;

        public NetworkPortAvailableChecker(string deviceAddress, bool isIPv6)
        {
            if (deviceAddress == null)
            {
                throw new ArgumentNullException("deviceAddress");
            }

            _deviceAddress = deviceAddress;
            _addressFamily = isIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
            // Local checks bind to the wildcard address of the same family used for remote checks.
            _localAddress = isIPv6 ? IPAddress.IPv6Any : IPAddress.Any;
        }

        public void CheckNetworkPortAvailibility(NetworkPortDescription portDescription)
        {
            if (portDescription == null)
            {
                throw new ArgumentNullException("portDescription");
            }

            // The flag starts true. A protocol other than Tcp or Udp, or a port type other than
            // Local or Remote, runs no test and is reported available.
            var isAvailable = true;
            try
            {
                if (portDescription.ProtocolType == ProtocolType.Tcp)
                {
                    if (portDescription.PortType == Gardalor.RealTimeFrameProviding.NetworkPortType.Local)
                    {
                        CheckTcpLocalPort(portDescription);
                    }
                    else if (portDescription.PortType == Gardalor.RealTimeFrameProviding.NetworkPortType.Remote)
                    {
                        CheckTcpRemotePort(portDescription);
                    }
                }
                else if (portDescription.ProtocolType == ProtocolType.Udp)
                {
                    if (portDescription.PortType == Gardalor.RealTimeFrameProviding.NetworkPortType.Local)
                    {
                        CheckUdpLocalPort(portDescription);
                    }
                    else if (portDescription.PortType == Gardalor.RealTimeFrameProviding.NetworkPortType.Remote)
                    {
                        CheckUdpRemotePort(portDescription);
                    }
                }
            }
            catch (Exception e)
            {
                isAvailable = false;
                // A SocketException is the expected failure for a busy or unreachable port, so
                // only other exception types are logged.
                if (!(e is SocketException))
                {
                    GardalorException.Catch(e, 
                        string.Format("Ошибка при тестировании порта: {0} {1} {2}", 
                        portDescription.ProtocolType, 
                        portDescription.PortType, 
                        portDescription.PortValue));
                }
            }
            finally
            {
                RaisePortCheckedEvent(portDescription, isAvailable);
            }
        }

        private void CheckTcpRemotePort(NetworkPortDescription portDescription)
        {
            using (var tcpClient = new TcpClient(_addressFamily))
            {
                tcpClient.ReceiveTimeout = PortCheckingTimeout;
                tcpClient.SendTimeout = PortCheckingTimeout;
                // Success requires a completed TCP connection to the device. A refusal or an
                // unreachable host throws SocketException. The using block closes the connection
                // at once.
                tcpClient.Connect(_deviceAddress, portDescription.PortValue);
            }
        }

        private void CheckTcpLocalPort(NetworkPortDescription portDescription)
        {
            // This TcpClient constructor binds the local endpoint, which throws SocketException if
            // the port is taken. Disposing releases the port immediately.
            using (new TcpClient(new IPEndPoint(_localAddress, portDescription.PortValue)))
            {
            }
        }

        private void CheckUdpRemotePort(NetworkPortDescription portDescription)
        {
            using (var udpClient = new UdpClient(_addressFamily))
            {
                udpClient.Client.ReceiveTimeout = PortCheckingTimeout;
                udpClient.Client.SendTimeout = PortCheckingTimeout;
                udpClient.Connect(_deviceAddress, portDescription.PortValue);
            }
        }

        private void CheckUdpLocalPort(NetworkPortDescription portDescription)
        {
            using (var udpClient = new UdpClient(_addressFamily))
            {
                udpClient.Client.ReceiveTimeout = PortCheckingTimeout;
                udpClient.Client.SendTimeout = PortCheckingTimeout;
                // Bind throws SocketException when the port is already in use on that address.
                // Disposing frees the port after a successful bind.
                udpClient.Client.Bind(new IPEndPoint(_localAddress, portDescription.PortValue));
            }
        }

        private void RaisePortCheckedEvent(NetworkPortDescription portDescription, bool isAvailable)
        {
            var eventArgs = new NetworkPortCheckedEventArgs
            {
                PortDescription = portDescription, 
                IsPortAvailable = isAvailable
            };

            // The event is raised on the calling thread; under the collection checker that is a
            // task thread.
            if (PortChecked != null)
            {
                PortChecked.Invoke(this, eventArgs);
            }
        }
    }
}
