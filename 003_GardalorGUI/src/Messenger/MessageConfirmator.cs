using System;
using Gardalor.ClientServer.Messenger;

namespace Gardalor.GUI.Messenger
{
    internal sealed class MessageConfirmator : IMessageConfirmator
    {
        private readonly IMessageSenderServerCommunication _serverCommunication;
        private readonly Guid _clientId;

        public MessageConfirmator(IMessageSenderServerCommunication serverCommunication, Guid clientId)
        {
            _serverCommunication = serverCommunication ?? throw new ArgumentNullException(nameof(serverCommunication));
            _clientId = clientId;
        }

        public void ConfirmReceivedMessage(Message message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            _serverCommunication.ExecuteCommand(new MessageExchangeRequest(message.Id, message.SenderId, _clientId));
        }
    }
}
