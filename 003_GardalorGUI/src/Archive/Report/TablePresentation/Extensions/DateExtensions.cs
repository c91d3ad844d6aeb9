/*
 * Date helpers for the table: EachDay yields every calendar day between two dates at midnight,
 * both ends included, and ToMonthName gives a month's name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Gardalor.GUI.Archive.Report.TablePresentation.Extensions
{
    internal static class DateExtensions
    {
        public static IEnumerable<DateTime> EachDay(DateTime from, DateTime to)
        {
            // Time of day is dropped, so 15:00 on the 1st to 09:00 on the 3rd yields the 1st, 2nd
            // and 3rd; a start after the end yields nothing.
            for (var day = from.Date; day.Date <= to.Date; day = day.AddDays(1))
                yield return day;
        }

        public static string ToMonthName(this DateTime dateTime)
        {
            // Uses the current culture, so the name follows the user's language settings.
            return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dateTime.Month);
        }
    }
}
