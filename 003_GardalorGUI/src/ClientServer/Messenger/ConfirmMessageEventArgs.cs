using System;

namespace Gardalor.ClientServer.Messenger
{
    public class ConfirmMessageEventArgs : EventArgs
    {
        public ConfirmMessageEventArgs(Guid messageId, Guid receiverId)
        {
            MessageId = messageId;
            ReceiverId = receiverId;
        }

        public Guid MessageId { get; }

        public Guid ReceiverId { get; }
    }
}
