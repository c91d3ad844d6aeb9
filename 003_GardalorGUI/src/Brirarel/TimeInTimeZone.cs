using System;

namespace Brirarel
{
    public class TimeInTimeZone
    {
        private readonly TimeZoneInfo _timeZone;

        public TimeInTimeZone(TimeZoneInfo timeZone)
        {
            _timeZone = timeZone ?? TimeZoneInfo.Local;
        }

        public DateTime DateTimeIn(DateTime utcTime)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcTime, DateTimeKind.Utc), _timeZone);
        }
    }
}
