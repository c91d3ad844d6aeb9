/*
 * Turns per-channel archive details into CSV text. The first row holds the four fixed column
 * titles, followed by one dd.MM.yyyy title per day of the range. Then comes one row per channel
 * with its name, the two settings depths, the day count, and a localized status for each archived
 * day. Every cell, the last included, is followed by a comma.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Gardalor.GUI.Archive.Report.ArchiveInfo;
using Gardalor.GUI.Archive.Report.TablePresentation.Extensions;
using ReportStrings = Localization.Strings.GUI.Archive.Report;

namespace Gardalor.GUI.Archive.Report.Export
{
    internal sealed class ExportHelper
    {
        private const char CommaSeparator = ',';

        public string PrepareDataForExport(
            List<DetailedArchiveChannelInfo> detailedArchiveChannelInfos, DateTime fromDate, DateTime toDate)
        {
            var stringBuilder = new StringBuilder();
            var headersString = GetHeadersString();
            // Day titles come from fromDate.EachDay(toDate). Rows are not checked against these
            // titles, so each channel's ArchivedDays must list the same days in the same order for
            // cells to sit under the right date.
            headersString = DateExtensions.EachDay(fromDate, toDate)
                .Aggregate(
                    headersString,
                    (current, dateTime) => current + dateTime.ToString("dd.MM.yyyy") + CommaSeparator);

            stringBuilder.AppendLine(headersString);

            foreach (var detailedArchiveChannelInfo in detailedArchiveChannelInfos)
            {
                var rowStr = string.Concat(
                    EscapeCsvCell(detailedArchiveChannelInfo.ChannelName, CommaSeparator), CommaSeparator,
                    detailedArchiveChannelInfo.MinArchiveDepthFromSettingsInDay, CommaSeparator,
                    detailedArchiveChannelInfo.MaxArchiveDepthFromSettingsInDay, CommaSeparator,
                    detailedArchiveChannelInfo.RealArchiveDepthInDays, CommaSeparator);

                foreach (var day in detailedArchiveChannelInfo.ArchivedDays)
                {
                    // Any status other than IsArchiveExists is written as the None text.
                    var statusLocalized = ReportStrings.None;

                    if (day.ArchiveDayStatus == ArchiveDayStatus.IsArchiveExists)
                        statusLocalized = ReportStrings.IsArchiveExists;

                    rowStr += statusLocalized + CommaSeparator;
                }

                stringBuilder.AppendLine(rowStr);
            }

            return stringBuilder.ToString();
        }

        private static string GetHeadersString()
        {
            return string.Concat(ReportStrings.ChannelHeader, CommaSeparator,
                ReportStrings.MinArchiveDepthFromSettingsHeader, CommaSeparator,
                ReportStrings.MaxArchiveDepthFromSettingsHeader, CommaSeparator,
                ReportStrings.SumOfDaysWithArchiveHeader, CommaSeparator);
        }

        internal static string EscapeCsvCell(string value, char separator)
        {
            if (value == null || value.IndexOfAny(new[] { separator, '"', '\r', '\n' }) < 0)
                return value;

            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
