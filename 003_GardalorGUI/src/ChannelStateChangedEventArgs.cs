/*
 * Event arguments that carry a channel's Guid and its checked flag. Both values are fixed in the
 * constructor and exposed without setters, so a handler cannot change them for the next handler.
 */
using System;

namespace Gardalor.GUI
{
    public class ChannelStateChangedEventArgs : EventArgs
    {
        private Guid _channelId;
        private bool _isChecked;

        public Guid ChannelId
        {
            get
            {
                return _channelId;
            }
        }

        public bool IsChecked
        {
            get 
            {
                return _isChecked;
            }
        }

        public ChannelStateChangedEventArgs(Guid channelId, bool isChecked)
        {
            _channelId = channelId;
            _isChecked = isChecked;
        }
    }
}
