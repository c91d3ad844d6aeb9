using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.Messenger
{
    [Serializable]
    [GardalorSerializable]
    public class Message
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public Guid SenderId { get; set; }

        public string SenderName { get; set; }

        public List<Guid> ReceiverIds { get; set; } = new List<Guid>();

        public string Text { get; set; }

        public DateTime SentTimeUtc { get; set; }
    }
}
