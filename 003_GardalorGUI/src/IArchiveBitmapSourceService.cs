/*
 * Declares a service that requests a channel's archived frame at a UTC time and delivers the
 * bitmap through an event.
 */
using System;
using System.Windows.Media.Imaging;

namespace Gardalor.GUI
{
    interface IArchiveBitmapSourceService
    {
        event Action<BitmapSource> ArchiveBitmapSourceReceived;

        void ReceiveFrameFromArchiveAsync(Guid channelId, DateTime timeUtc);
    }
}
