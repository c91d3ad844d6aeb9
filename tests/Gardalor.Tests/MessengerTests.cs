using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer.Messenger;
using Gardalor.GUI.Messenger;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class MessengerTests
    {
        private sealed class MessengerWindow : IMessenger
        {
            public List<object> Shown { get; } = new List<object>();

            public void AddNewMessageToMessenger(Message message)
            {
                Shown.Add(message);
            }

            public void ConfirmMessageInMessenger(Guid messageId, Guid receiverId)
            {
                Shown.Add(Tuple.Create(messageId, receiverId));
            }

            public void Dispose()
            {
            }
        }

        // As the start connects a client (App.ConnectMessenger) and the main window attaches its tool panel controller.
        private static MessengerClient Connect(MessengerHub hub, string userName, MessengerWindow window)
        {
            var connection = hub.Connect(new ConnectedClientInfo { ClientId = Guid.NewGuid(), UserName = userName, ComputerName = userName + "-pc" });
            var messengerClient = new MessengerClient(connection, connection, connection.Client);
            connection.MessageReceived += (sender, e) => messengerClient.ReceiveMessage(e.Message);
            connection.ConfirmationReceived += (sender, e) => messengerClient.ReceiveConfirmation(e.MessageId, e.ReceiverId);
            messengerClient.Attach(window);
            return messengerClient;
        }

        [Fact]
        public void AMessageToAConnectedClientIsShownThereAndItsConfirmationComesBack()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            MessengerWindow adminWindow = new MessengerWindow(), operatorWindow = new MessengerWindow();
            using (MessengerClient admin = Connect(server.MessengerHub, "admin", adminWindow))
            using (MessengerClient operatorClient = Connect(server.MessengerHub, "operator", operatorWindow))
            {
                MessengerClient guard = Connect(server.MessengerHub, "guard", new MessengerWindow());
                var receivers = new List<List<ConnectedClientInfo>>();
                admin.ConnectedClientsManager.UpdateConnectedClients += receivers.Add;
                Assert.Equal(new[] { "operator", "guard" }, admin.ConnectedClientsManager.GetConnectedClinetsInfos().Select(c => c.UserName));
                Guid guardId = guard.Client.ClientId;
                guard.Dispose();
                Assert.Equal("operator", receivers.Last().Single().UserName);

                admin.SendMessage("Fire drill", new List<Guid> { operatorClient.Client.ClientId, guardId });

                Message received = Assert.IsType<Message>(Assert.Single(operatorWindow.Shown));
                Assert.Equal("Fire drill", received.Text);
                Assert.Equal("admin", received.SenderName);
                Assert.Equal(new object[] { received, Tuple.Create(received.Id, operatorClient.Client.ClientId) }, adminWindow.Shown);
            }
        }
    }
}
