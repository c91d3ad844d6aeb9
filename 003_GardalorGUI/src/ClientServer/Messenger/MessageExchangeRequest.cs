using System;

namespace Gardalor.ClientServer.Messenger
{
    [Serializable]
    [GardalorSerializable]
    public class MessageExchangeRequest
    {
        public MessageExchangeRequest(Message message)
        {
            Message = message ?? throw new ArgumentNullException(nameof(message));
            MessageId = message.Id;
            SenderId = message.SenderId;
        }

        public MessageExchangeRequest(Guid messageId, Guid senderId, Guid receiverId)
        {
            MessageId = messageId;
            SenderId = senderId;
            ReceiverId = receiverId;
        }

        public Message Message { get; }

        public Guid MessageId { get; }

        public Guid SenderId { get; }

        public Guid ReceiverId { get; }

        public bool IsConfirmation => Message == null;
    }
}
