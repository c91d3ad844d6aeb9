// Stand-in for one client's link to the server's messenger and videowall: sends its requests to the hub,
// raises the messages and confirmations that the hub delivers to it, serves the monitors of the other
// connected clients and passes a view set on one of them to that client.
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.ClientServer.Messenger;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.ClientServer.Videowall;
using Gardalor.GUI.Messenger;
using Gardalor.GUI.Videowall;

namespace Server
{
    public class MessengerConnection : IMessageSenderServerCommunication, IConnectedClientsManager, IConnectedMonitorsManager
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

        public event Action MonitorsConfigChanged;

        public ConnectedClientInfo Client { get; }

        internal IVideowallLocalViewManipulator Monitor { get; set; }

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

        public List<VideowallMonitor> GetConnectedMonitors()
        {
            return _hub.GetMonitorsExcept(Client.ClientId);
        }

        public void SetViewInfoOnConnectedMonitor(Guid monitorId, ViewInfo viewInfo)
        {
            _hub.Find(monitorId)?.Monitor?.ChangeLocalView(viewInfo);
        }

        public void ShowVideowallNumberAtMonitors(VideowallConfig videowallConfig)
        {
        }

        public void Dispose()
        {
            _hub.Disconnect(this);
        }

        internal void OnClientsChanged()
        {
            UpdateConnectedClients?.Invoke(GetConnectedClinetsInfos());
            MonitorsConfigChanged?.Invoke();
        }
    }
}
