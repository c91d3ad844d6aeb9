using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor.ClientServer.Messenger;

namespace Gardalor.GUI.Messenger
{
    internal sealed class MessageConfirmationWatcher : IMessageConfirmationWatcher
    {
        private readonly TimeSpan _confirmationTimeout;
        private readonly Dictionary<Guid, WatchedMessage> _messages = new Dictionary<Guid, WatchedMessage>();
        private readonly Timer _timer;

        public MessageConfirmationWatcher(TimeSpan confirmationTimeout)
        {
            _confirmationTimeout = confirmationTimeout;
            var period = TimeSpan.FromMilliseconds(Math.Max(10, confirmationTimeout.TotalMilliseconds / 4));
            _timer = new Timer(OnTimer, null, period, period);
        }

        public event EventHandler<MessageTimeoutEventArgs> MessageTimeoutEvent;

        public event EventHandler<ConfirmMessageEventArgs> MessageConfirmed;

        public void AddMessage(Message message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            lock (_messages)
                _messages[message.Id] = new WatchedMessage(message, DateTime.UtcNow + _confirmationTimeout);
        }

        public void ConfirmMessage(Guid messageId, Guid receiverId)
        {
            lock (_messages)
            {
                if (!_messages.TryGetValue(messageId, out WatchedMessage watched) || !watched.UnconfirmedReceiverIds.Remove(receiverId))
                    return;

                if (watched.UnconfirmedReceiverIds.Count == 0)
                    _messages.Remove(messageId);
            }

            MessageConfirmed?.Invoke(this, new ConfirmMessageEventArgs(messageId, receiverId));
        }

        public void Dispose()
        {
            _timer.Dispose();
            lock (_messages)
                _messages.Clear();
        }

        private void OnTimer(object state)
        {
            List<WatchedMessage> expired;
            DateTime now = DateTime.UtcNow;
            lock (_messages)
            {
                expired = _messages.Values.Where(watched => watched.Deadline <= now).ToList();
                foreach (WatchedMessage watched in expired)
                    _messages.Remove(watched.Message.Id);
            }

            foreach (WatchedMessage watched in expired)
                MessageTimeoutEvent?.Invoke(this, new MessageTimeoutEventArgs(watched.Message, watched.UnconfirmedReceiverIds.ToList()));
        }

        private sealed class WatchedMessage
        {
            public WatchedMessage(Message message, DateTime deadline)
            {
                Message = message;
                Deadline = deadline;
                UnconfirmedReceiverIds = new HashSet<Guid>(message.ReceiverIds);
            }

            public Message Message { get; }

            public DateTime Deadline { get; }

            public HashSet<Guid> UnconfirmedReceiverIds { get; }
        }
    }
}
