using System;
using System.Reflection;
using Gardalor.Events;

namespace Gardalor.RealTimeFrameProviding
{
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface IContentConverter
    {
        bool TryConvertToChannelName(Guid channelId, out string result);

        bool TryConvertToEventName(Guid eventId, out string result);

        bool TryConvertToEventProcessorName(Guid eventProcessorId, out string result);

        bool TryConvertToAnalystName(Guid analystId, out string result);

        bool TryConvertToUserName(Guid userId, out string result);

        bool TryConvertToChannelStreamTypeName(ChannelStreamTypes channelStreamType, out string result);

        bool TryConvertToVideoAnalystZoneName(Guid videoAnalystZoneId, out string zoneName);

        bool TryConvertToServerName(Guid serverId, out string result);

        bool TryConvertToServerIp(Guid serverId, out string result);

        bool TryConverToSubSystemName(SubSystemTypes subSystemType, out string result);

        bool TryConvertToEventInitiatorTypeName(EventInitiatorTypes eventInitiatorTypes, out string result);

        bool TryConvertToArchiveMarkName(Guid archiveMarkCategoryId, out string result);
    }
}
