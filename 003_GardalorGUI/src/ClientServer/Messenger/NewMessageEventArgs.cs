using System;

namespace Gardalor.ClientServer.Messenger
{
    public class NewMessageEventArgs : EventArgs
    {
        public NewMessageEventArgs(Message message)
        {
            Message = message;
        }

        public Message Message { get; }
    }
}
