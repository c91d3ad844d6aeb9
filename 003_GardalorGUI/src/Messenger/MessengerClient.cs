using System;
using System.Collections.Generic;
using Gardalor.ClientServer.Messenger;

namespace Gardalor.GUI.Messenger
{
    public sealed class MessengerClient : IDisposable
    {
        private static readonly TimeSpan ConfirmationTimeout = TimeSpan.FromMinutes(1);

        private readonly IMessageConfirmationWatcher _confirmationWatcher;
        private readonly IMessageConfirmator _confirmator;
        private readonly IMessageSender _sender;
        private IMessenger _messenger;

        internal MessengerClient(IMessageSenderServerCommunication serverCommunication, IConnectedClientsManager connectedClientsManager, ConnectedClientInfo client)
        {
            ConnectedClientsManager = connectedClientsManager ?? throw new ArgumentNullException(nameof(connectedClientsManager));
            Client = client ?? throw new ArgumentNullException(nameof(client));
            _confirmationWatcher = new MessageConfirmationWatcher(ConfirmationTimeout);
            _confirmator = new MessageConfirmator(serverCommunication, client.ClientId);
            _sender = new MessageSender(serverCommunication, _confirmationWatcher);
            _sender.OutgoingMessageSent += (sender, e) => _messenger.AddNewMessageToMessenger(e.Message);
            _confirmationWatcher.MessageConfirmed += (sender, e) => _messenger.ConfirmMessageInMessenger(e.MessageId, e.ReceiverId);
        }

        public ConnectedClientInfo Client { get; }

        internal IConnectedClientsManager ConnectedClientsManager { get; }

        internal void Attach(IMessenger messenger)
        {
            _messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
        }

        public void SendMessage(string text, List<Guid> receiverIds)
        {
            _sender.SendMessage(new Message { SenderId = Client.ClientId, SenderName = Client.UserName, ReceiverIds = receiverIds, Text = text });
        }

        public void ReceiveMessage(Message message)
        {
            _messenger.AddNewMessageToMessenger(message);
            _confirmator.ConfirmReceivedMessage(message);
        }

        public void ReceiveConfirmation(Guid messageId, Guid receiverId)
        {
            _confirmationWatcher.ConfirmMessage(messageId, receiverId);
        }

        public void Dispose()
        {
            _confirmationWatcher.Dispose();
            ConnectedClientsManager.Dispose();
        }
    }
}
