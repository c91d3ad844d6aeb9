using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Config;

public class TimeZoneSettingsProvider : ITimeZoneSettingsProvider, IUserTimeZoneSettingsProvider
{
    private readonly ICommonConfigReader _commonConfigReader;
    private readonly bool _alwaysUseClientTimeZone;

    public TimeZoneSettingsProvider(ICommonConfigReader commonConfigReader, bool alwaysUseClientTimeZone)
    {
        _commonConfigReader = commonConfigReader ?? throw new ArgumentNullException(nameof(commonConfigReader));
        _alwaysUseClientTimeZone = alwaysUseClientTimeZone;
    }

    public bool ConsiderTimeZones
    {
        get { return !_alwaysUseClientTimeZone && AllUsedTimeZones.Any(zone => zone.Id != TimeZoneInfo.Local.Id); }
    }

    public List<TimeZoneInfo> AllUsedTimeZones
    {
        get
        {
            var zones = new List<TimeZoneInfo> { TimeZoneInfo.Local };
            foreach (var server in _commonConfigReader.GetCommonConfig().Servers)
            {
                var zone = FindTimeZone(server.TimeZoneId);
                if (zone != null && zones.All(z => z.Id != zone.Id))
                {
                    zones.Add(zone);
                }
            }
            return zones;
        }
    }

    public TimeZoneInfo GetCameraTimeZoneOrLocal(Guid channelId)
    {
        if (_alwaysUseClientTimeZone)
        {
            return TimeZoneInfo.Local;
        }

        var server = _commonConfigReader.GetCommonConfig().GetServerByChannel(channelId);
        return FindTimeZone(server?.TimeZoneId) ?? TimeZoneInfo.Local;
    }

    private static TimeZoneInfo FindTimeZone(string timeZoneId)
    {
        if (string.IsNullOrEmpty(timeZoneId))
        {
            return null;
        }

        try
        {
            return TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
        }
        catch (TimeZoneNotFoundException)
        {
            return null;
        }
        catch (InvalidTimeZoneException)
        {
            return null;
        }
    }
}
