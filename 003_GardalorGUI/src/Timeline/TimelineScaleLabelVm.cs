/*
 * Builds one timeline tick label. It keeps the UTC instant and formats that instant in the given
 * time zone, showing day and month at local midnight and a time format otherwise.
 */
using System;
using Brirarel;
using Brirarel.Extensions;

namespace Gardalor.GUI.Timeline
{
  internal class TimelineScaleLabelVm : GUISDK.Helpers.BaseViewModel
  {
    public TimelineScaleLabelVm(DateTime utcTime, TimeZoneInfo timeZone)
    {
      UtcTime = utcTime;

      var timeInTimeZone = new TimeInTimeZone(timeZone).DateTimeIn(utcTime);
      // Midnight is tested after conversion to the given zone, not in UTC.
      var isStartOfDay = timeInTimeZone == timeInTimeZone.Date;

      Text = isStartOfDay ? timeInTimeZone.ToString("dd MMM") : timeInTimeZone.ToString(DateTimeFormatString.TimeMsToMs);
    }

    public DateTime UtcTime { get; }
    public string Text { get; }
  }
}
