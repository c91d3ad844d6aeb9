using System;

namespace Gardalor.GUI
{
    /// <summary>
    /// Переводит время между UTC и местным временем выбранного часового пояса.
    /// </summary>
    public class TimeConverter
    {
        private TimeZoneInfo _localTimeZone = TimeZoneInfo.Local;

        public void InitializeLocalTimeZone(TimeZoneInfo timeZone)
        {
            _localTimeZone = timeZone ?? TimeZoneInfo.Local;
        }

        public TimeZoneInfo GetTimelineTimeZone()
        {
            return _localTimeZone;
        }

        public DateTime ConvertUtcToLocalTime(DateTime utcTime)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcTime, DateTimeKind.Utc), _localTimeZone);
        }

        public DateTime ConvertLocalToUtcTime(DateTime localTime)
        {
            var unspecified = DateTime.SpecifyKind(localTime, DateTimeKind.Unspecified);
            if (_localTimeZone.IsInvalidTime(unspecified))
            {
                unspecified = unspecified.AddHours(1);
            }

            return TimeZoneInfo.ConvertTimeToUtc(unspecified, _localTimeZone);
        }
    }
}
