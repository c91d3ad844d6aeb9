using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.Messenger
{
    public class MessageTimeoutEventArgs : EventArgs
    {
        public MessageTimeoutEventArgs(Message message, IReadOnlyList<Guid> unconfirmedReceiverIds)
        {
            Message = message;
            UnconfirmedReceiverIds = unconfirmedReceiverIds;
        }

        public Message Message { get; }

        public IReadOnlyList<Guid> UnconfirmedReceiverIds { get; }
    }
}
