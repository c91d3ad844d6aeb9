using System;

namespace Gardalor.GUI
{
    /// <summary>
    /// Переводит время, показанное в выбранном часовом поясе, во время UTC.
    /// </summary>
    public class ExportDtConverter
    {
        private readonly TimeZoneInfo _timeZone;

        public ExportDtConverter(TimeZoneInfo timeZone)
        {
            _timeZone = timeZone ?? TimeZoneInfo.Local;
        }

        public DateTime DtUiToUtc(DateTime uiDateTime)
        {
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(uiDateTime, DateTimeKind.Unspecified), _timeZone);
        }
    }
}
