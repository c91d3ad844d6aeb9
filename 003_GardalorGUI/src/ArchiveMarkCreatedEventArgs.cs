/*
 * Event data that pairs an archive mark event with the channel it belongs to.
 */
using System;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    public class ArchiveMarkCreatedEventArgs : EventArgs
    {
        public ArchiveMarkCreatedEventArgs(ArchiveMarkEvent archiveMarkEvent, Guid channelId)
        {
            ArchiveMarkEvent = archiveMarkEvent;
            // The channel id is exposed under the name CameraId.
            CameraId = channelId;
        }

        public Guid CameraId { get; }

        public ArchiveMarkEvent ArchiveMarkEvent { get; }
    }
}
