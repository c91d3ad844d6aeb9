/*
 * Builds the DataGrid column definitions for the archive report: four fixed columns for the
 * channel name, the minimum and maximum archive depth from settings, and the count of days with
 * archive, plus one column per day bound by index into the row's ArchivedDays. Each column carries
 * only resource key names for its cell template and header style, which CustomDataGridColumn
 * resolves when cells are created. Its binding paths must match property names on the row item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using ReportStrings = Localization.Strings.GUI.Archive.Report;

namespace Gardalor.GUI.Archive.Report.TablePresentation.DataGrid
{
    internal sealed class ColumnBuilder
    {
        /// <summary>
        /// Header style keys; the colorized key marks the range bounds and month starts.
        /// </summary>
        private const string DateHeaderStyle = "DateHeaderStyle";
        private const string ColorizedDateHeaderStyle = "ColorizedDateHeaderStyle";
        private const string ChannelHeader = "ChannelHeader";
        private const string MinDepthFromSettingsHeaderStyle = "MinDepthFromSettingsHeaderStyle";
        private const string MaxDepthFromSettingsHeaderStyle = "MaxDepthFromSettingsHeaderStyle";
        private const string TotalDepthHeaderStyle = "TotalDepthHeaderStyle";

        /// <summary>
        /// Cell template keys are looked up with FindResource from the cell, so each key must exist
        /// in resources visible to the grid, or cell creation throws.
        /// </summary>
        private const string ColorizedTemplate = "ColorizedTemplate";
        private const string CenterAlignTemplate = "CenterAlignTemplate";
        private const string LeftAlignTemplate = "LeftAlignTemplate";

        /// <summary>
        /// Property paths on the row item; the CSV export reads the same properties by name.
        /// </summary>
        private const string ArchivedDaysBinding = "ArchivedDays";
        private const string ChannelNameBinding = "ChannelName";
        private const string MinArchiveDepthFromSettingsInDayBinding = "MinArchiveDepthFromSettingsInDay";
        private const string MaxArchiveDepthFromSettingsInDayBinding = "MaxArchiveDepthFromSettingsInDay";
        private const string RealArchiveDepthInDaysBinding = "RealArchiveDepthInDays";

        /// <summary>
        /// Builds the column for one day of the range. indexInDaysArray must be that day's position
        /// in each row's ArchivedDays, because the binding path is ArchivedDays[index]. For 28 Jan
        /// to 3 Feb, the headers 28, 01 and 03 get the colorized style (range start, month start,
        /// range end) and 29, 30, 31 and 02 stay plain.
        /// </summary>
        public CustomDataGridColumn BuildArchivedDayColumn(DateTime currentDay, DateTime fromDate, DateTime toDate, int indexInDaysArray)
        {
            var isAdditional = false;
            // Only the date parts are compared, so times of day on the range bounds don't change
            // the result.
            if (currentDay.Date == fromDate.Date)
            {
                isAdditional = true;
            }
            else if (currentDay.Date == toDate.Date)
            {
                isAdditional = true;
            }
            else if (currentDay.Day == 1)
            {
                isAdditional = true;
            }

            // The header holds only the two-digit day of month.
            var header = currentDay.ToString("dd");
            var binding = new Binding($"{ArchivedDaysBinding}[{indexInDaysArray}]");
            var headerStyle = DateHeaderStyle;
            if (isAdditional)
            {
                headerStyle = ColorizedDateHeaderStyle;
            }

            // The value handed to the template is the ArchivedDay element itself, not text.
            var currentColumn = new CustomDataGridColumn
            {
                Header = header,
                Binding = binding,
                TemplateName = ColorizedTemplate,
                HeaderStyleName = headerStyle
            };

            return currentColumn;
        }

        /// <summary>
        /// Returns the four fixed columns in display order: channel, min depth, max depth, days
        /// with archive. This is the same order the CSV header uses. Names are left-aligned and
        /// numbers centered.
        /// </summary>
        public IEnumerable<CustomDataGridColumn> BuildSystemColumns()
        {
            var result = new List<CustomDataGridColumn>();

            Binding binding;

            binding = new Binding(ChannelNameBinding);
            var channelNameColumn = new CustomDataGridColumn
            {
                Header = ReportStrings.ChannelHeader,
                Binding = binding,
                TemplateName = LeftAlignTemplate,
                HeaderStyleName = ChannelHeader
            };

            binding = new Binding(MinArchiveDepthFromSettingsInDayBinding);
            var minArchiveDepthFromSettingsColumn = new CustomDataGridColumn
            {
                Header = ReportStrings.MinArchiveDepthFromSettingsHeader,
                Binding = binding,
                TemplateName = CenterAlignTemplate,
                HeaderStyleName = MinDepthFromSettingsHeaderStyle
            };

            binding = new Binding(MaxArchiveDepthFromSettingsInDayBinding);
            var maxArchiveDepthFromSettingsColumn = new CustomDataGridColumn
            {
                Header = ReportStrings.MaxArchiveDepthFromSettingsHeader,
                Binding = binding,
                TemplateName = CenterAlignTemplate,
                HeaderStyleName = MaxDepthFromSettingsHeaderStyle
            };

            binding = new Binding(RealArchiveDepthInDaysBinding);
            var realArchiveDepthInDaysColumn = new CustomDataGridColumn
            {
                Header = ReportStrings.SumOfDaysWithArchiveHeader,
                Binding = binding,
                TemplateName = CenterAlignTemplate,
                HeaderStyleName = TotalDepthHeaderStyle
            };

            result.Add(channelNameColumn);
            result.Add(minArchiveDepthFromSettingsColumn);
            result.Add(maxArchiveDepthFromSettingsColumn);
            result.Add(realArchiveDepthInDaysColumn);

            return result;
        }
    }
}
