using System;
using System.Collections.Generic;

namespace Gardalor
{
    public interface IUserTimeZoneSettingsProvider
    {
        bool ConsiderTimeZones { get; }

        List<TimeZoneInfo> AllUsedTimeZones { get; }
    }
}
