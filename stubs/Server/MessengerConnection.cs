// Stand-in for one client's link to the server's messenger: sends its requests to the hub and
// raises the messages and confirmations that the hub delivers to it.
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.ClientServer.Messenger;
using Gardalor.GUI.Messenger;

namespace Server
{
    public class MessengerConnection : IMessageSenderServerCommunication, IConnectedClientsManager
    {
        private readonly MessengerHub _hub;

        internal MessengerConnection(MessengerHub hub, ConnectedClientInfo client)
        {
            _hub = hub;
            Client = client;
        }

        public event Action<List<ConnectedClientInfo>> UpdateConnectedClients;

        public event EventHandler<NewMessageEventArgs> MessageReceived;

        public event EventHandler<ConfirmMessageEventArgs> ConfirmationReceived;

        public ConnectedClientInfo Client { get; }

        public List<ConnectedClientInfo> GetConnectedClinetsInfos()
        {
            return _hub.GetClientsExcept(Client.ClientId);
        }

        public void ExecuteCommand(MessageExchangeRequest exchangeRequest)
        {
            if (exchangeRequest == null)
                throw new ArgumentNullException(nameof(exchangeRequest));

            if (exchangeRequest.IsConfirmation)
            {
                _hub.Find(exchangeRequest.SenderId)?.ConfirmationReceived?.Invoke(this,
                    new ConfirmMessageEventArgs(exchangeRequest.MessageId, exchangeRequest.ReceiverId));
                return;
            }

            foreach (Guid receiverId in exchangeRequest.Message.ReceiverIds)
                _hub.Find(receiverId)?.MessageReceived?.Invoke(this, new NewMessageEventArgs(exchangeRequest.Message));
        }

        public void Dispose()
        {
            _hub.Disconnect(this);
        }

        internal void OnClientsChanged()
        {
            UpdateConnectedClients?.Invoke(GetConnectedClinetsInfos());
        }
    }
}
