using System;
using Gardalor.ClientServer.Messenger;

namespace Gardalor.GUI.Messenger
{
    internal sealed class MessageSender : IMessageSender
    {
        private readonly IMessageSenderServerCommunication _serverCommunication;
        private readonly IMessageConfirmationWatcher _confirmationWatcher;

        public MessageSender(IMessageSenderServerCommunication serverCommunication, IMessageConfirmationWatcher confirmationWatcher)
        {
            _serverCommunication = serverCommunication ?? throw new ArgumentNullException(nameof(serverCommunication));
            _confirmationWatcher = confirmationWatcher ?? throw new ArgumentNullException(nameof(confirmationWatcher));
        }

        public event EventHandler<NewMessageEventArgs> OutgoingMessageSent;

        public void SendMessage(Message message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            message.SentTimeUtc = DateTime.UtcNow;
            _confirmationWatcher.AddMessage(message);
            OutgoingMessageSent?.Invoke(this, new NewMessageEventArgs(message));
            _serverCommunication.ExecuteCommand(new MessageExchangeRequest(message));
        }
    }
}
