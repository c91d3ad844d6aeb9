/*
 * Try-pattern lookup of a watermark image for a channel; false means none.
 */
using System;
using System.Windows.Media;

namespace Gardalor.GUI
{
    public interface IArchiveWatermarkProvider
    {
        bool TryGetWatermarkForChannel(Guid channelId, out ImageSource watermarkImage);
    }
}
