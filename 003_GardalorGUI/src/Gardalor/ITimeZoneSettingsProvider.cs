using System;

namespace Gardalor
{
    public interface ITimeZoneSettingsProvider
    {
        TimeZoneInfo GetCameraTimeZoneOrLocal(Guid channelId);
    }
}
