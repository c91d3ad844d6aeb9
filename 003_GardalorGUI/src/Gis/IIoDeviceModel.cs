using System;

namespace Gardalor.Gis
{
    public interface IIoDeviceModel
    {
        Guid ChannelId { get; }

        int IoNumber { get; }
    }
}
