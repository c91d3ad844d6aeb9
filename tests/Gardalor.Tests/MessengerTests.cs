using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor.ClientServer.Messenger;
using Gardalor.GUI.Messenger;
using Server;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class MessengerTests
    {
        private sealed class Client : IDisposable
        {
            public Client(MessengerHub hub, string userName, TimeSpan confirmationTimeout)
            {
                Info = new ConnectedClientInfo { ClientId = Guid.NewGuid(), UserName = userName, ComputerName = userName + "-pc" };
                Connection = hub.Connect(Info);
                Watcher = new MessageConfirmationWatcher(confirmationTimeout);
                Sender = new MessageSender(Connection, Watcher);
                var confirmator = new MessageConfirmator(Connection, Info.ClientId);
                Connection.MessageReceived += (s, e) =>
                {
                    lock (Received)
                        Received.Add(e.Message);
                    confirmator.ConfirmReceivedMessage(e.Message);
                };
                Connection.ConfirmationReceived += (s, e) => Watcher.ConfirmMessage(e.MessageId, e.ReceiverId);
                Watcher.MessageConfirmed += (s, e) => { lock (Confirmed) Confirmed.Add(Tuple.Create(e.MessageId, e.ReceiverId)); };
                Watcher.MessageTimeoutEvent += (s, e) => { lock (TimedOut) TimedOut.Add(e); };
            }

            public ConnectedClientInfo Info { get; }
            public MessengerConnection Connection { get; }
            public MessageConfirmationWatcher Watcher { get; }
            public MessageSender Sender { get; }
            public List<Message> Received { get; } = new List<Message>();
            public List<Tuple<Guid, Guid>> Confirmed { get; } = new List<Tuple<Guid, Guid>>();
            public List<MessageTimeoutEventArgs> TimedOut { get; } = new List<MessageTimeoutEventArgs>();

            public Message Send(string text, params Client[] receivers)
            {
                var message = new Message { SenderId = Info.ClientId, SenderName = Info.UserName, Text = text, ReceiverIds = receivers.Select(r => r.Info.ClientId).ToList() };
                Sender.SendMessage(message);
                return message;
            }

            public void Dispose()
            {
                Watcher.Dispose();
                Connection.Dispose();
            }
        }

        [Fact]
        public void MessagesReachConnectedClientsWhoseConfirmationsComeBackAndTheRestTimeOut()
        {
            var server = new ServerStandIn(ServerStandInTests.ConfigurationPath, new UserAuthenticationService());
            TimeSpan timeout = TimeSpan.FromMilliseconds(400);
            using (var admin = new Client(server.MessengerHub, "admin", timeout))
            using (var operatorClient = new Client(server.MessengerHub, "operator", timeout))
            {
                var guard = new Client(server.MessengerHub, "guard", timeout);
                var seen = new List<List<ConnectedClientInfo>>();
                admin.Connection.UpdateConnectedClients += clients => seen.Add(clients);
                Assert.Equal(new[] { "operator", "guard" }, admin.Connection.GetConnectedClinetsInfos().Select(c => c.UserName));
                guard.Dispose();
                Assert.Equal("operator", seen.Last().Single().UserName);

                var sent = new List<Message>();
                admin.Sender.OutgoingMessageSent += (s, e) => sent.Add(e.Message);
                Message hello = admin.Send("Hello", operatorClient);
                Message toAll = admin.Send("Fire drill", operatorClient, guard);

                Assert.Equal(new[] { hello, toAll }, sent);
                Assert.Equal(new[] { "Hello", "Fire drill" }, operatorClient.Received.Select(m => m.Text));
                Assert.Empty(admin.Received);
                Assert.Equal(new[] { Tuple.Create(hello.Id, operatorClient.Info.ClientId), Tuple.Create(toAll.Id, operatorClient.Info.ClientId) },
                    admin.Confirmed);

                admin.Watcher.ConfirmMessage(hello.Id, operatorClient.Info.ClientId);
                admin.Watcher.ConfirmMessage(Guid.NewGuid(), operatorClient.Info.ClientId);
                Assert.Equal(2, admin.Confirmed.Count);

                var timedOutSignal = new ManualResetEventSlim();
                admin.Watcher.MessageTimeoutEvent += (s, e) => timedOutSignal.Set();
                Assert.True(timedOutSignal.Wait(TimeSpan.FromSeconds(10)) || admin.TimedOut.Count > 0);
                Thread.Sleep(500);
                MessageTimeoutEventArgs timedOut = Assert.Single(admin.TimedOut);
                Assert.Same(toAll, timedOut.Message);
                Assert.Equal(new[] { guard.Info.ClientId }, timedOut.UnconfirmedReceiverIds);
                Assert.Empty(operatorClient.TimedOut);
            }
        }
    }
}
