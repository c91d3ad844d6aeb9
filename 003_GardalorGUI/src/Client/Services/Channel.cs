using System;
using Gardalor.Action_;
using Gardalor.Config;
using Gardalor.GUI;

namespace Gardalor.Client.Services
{
    /// <summary>
    /// Выгружаемый канал с часовым поясом и интервалом выгрузки.
    /// </summary>
    public class Channel : ExportingChannelProperties
    {
        public Channel(Guid id, string name, bool hasSound, RotationModes rotation, Guid channelTypeGuid, bool isDeviceArchive,
            TimeZoneInfo timeZone, TimeInterval timeInterval)
            : base(id, name, hasSound, rotation, channelTypeGuid, isDeviceArchive)
        {
            TimeZone = timeZone;
            TimeInterval = timeInterval;
        }

        public TimeZoneInfo TimeZone { get; }

        public TimeInterval TimeInterval { get; }
    }
}
