using System;

namespace Gardalor.Gis
{
    public interface ICamAndRecorderModel
    {
        Guid ChannelId { get; }
    }
}
