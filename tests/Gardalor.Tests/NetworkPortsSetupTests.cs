using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Gardalor.GUI.NetworkPortsSetup.Model;
using Gardalor.GUI.NetworkPortsSetup.ViewModel;
using Gardalor.RealTimeFrameProviding;
using Xunit;

namespace Gardalor.Tests
{
    public class NetworkPortsSetupTests
    {
        private class LoopbackCheckerFactory : INetworkPortAvailabilityCheckerFactory
        {
            public INetworkPortAvailabilityChecker Create()
            {
                return new NetworkPortAvailableChecker("127.0.0.1", false);
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static NetworkPortDescription Port(string name, int value, NetworkPortType type)
        {
            return new NetworkPortDescription
            {
                LocalizedPortName = name,
                PortKey = value,
                PortValue = value,
                PortDefaultValue = value,
                PortType = type,
                ProtocolType = ProtocolType.Tcp
            };
        }

        [Fact]
        public void ViewModelMarksFreeAndBusyPortsOnLoopback()
        {
            var busyListener = new TcpListener(IPAddress.Any, 0);
            busyListener.Start();
            try
            {
                var busy = ((IPEndPoint)busyListener.LocalEndpoint).Port;
                var free = FreePort();
                var ports = new List<NetworkPortDescription>
                {
                    Port("remote busy", busy, NetworkPortType.Remote),
                    Port("remote free", free, NetworkPortType.Remote),
                    Port("local busy", busy, NetworkPortType.Local),
                    Port("local free", free, NetworkPortType.Local)
                };
                var checker = new NetworkPortsCollectionAvailabilityChecker(new LoopbackCheckerFactory());
                var viewModel = new NetworkPortsSetupViewModel(checker, ports, null);

                checker.CheckNetworkPortsAvailibility(ports);

                var rows = viewModel.PortsDescriptionsCollection.ToDictionary(r => r.LocalizedPortName, r => r.IsPortAvailible);
                Assert.True(rows["remote busy"]);
                Assert.False(rows["remote free"]);
                Assert.False(rows["local busy"]);
                Assert.True(rows["local free"]);
            }
            finally
            {
                busyListener.Stop();
            }
        }

        [Fact]
        public void SaveRaisesPortsKeyedByPortKey()
        {
            var ports = new List<NetworkPortDescription> { Port("a", 8080, NetworkPortType.Remote) };
            var viewModel = new NetworkPortsSetupViewModel(
                new NetworkPortsCollectionAvailabilityChecker(new LoopbackCheckerFactory()), ports, null);
            Dictionary<int, ExternalNetworkPortInfo> saved = null;
            viewModel.PortsSaved += (s, d) => saved = d;

            viewModel.PortsDescriptionsCollection[0].PortValue = 8081;
            viewModel.SavePorts.Execute(null);

            Assert.Equal(8081, saved[8080].PortValue);
        }

        [Fact]
        public void DescriptionsFromDescriptorsTakeStoredValues()
        {
            var descriptor = new ExternalNetworkPortDescriptor(554, "Rtsp") { PortKey = 1 };
            var stored = new Dictionary<int, ExternalNetworkPortInfo> { { 1, new ExternalNetworkPortInfo(5554, true) } };

            var result = GUI.NetworkPortsSetup.PortContainersCollectionFactory.Create(stored, new List<ExternalNetworkPortDescriptor> { descriptor });

            Assert.Equal(5554, result[0].PortValue);
            Assert.True(result[0].IsExternallyDefined);
            Assert.Equal(554, result[0].PortDefaultValue);
        }

        [Fact]
        public void DescriptionsWithoutStoredValuesTakeTheDefaultPort()
        {
            var descriptor = new ExternalNetworkPortDescriptor(554, "Rtsp") { PortKey = 1 };

            var result = GUI.NetworkPortsSetup.PortContainersCollectionFactory.Create(
                new Dictionary<int, ExternalNetworkPortInfo>(), new List<ExternalNetworkPortDescriptor> { descriptor });

            Assert.Equal(554, result[0].PortValue);
            Assert.False(result[0].IsExternallyDefined);
        }
    }
}
