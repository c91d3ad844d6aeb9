/*
 * Maps an ArchivedDay to a solid cell background: the orange brush when archive exists for that
 * day, the white brush for any other status.
 */
using System;
using System.Windows.Data;
using Gardalor.GUI.Archive.Report.ArchiveInfo;
using GUISDK.Themes;

namespace Gardalor.GUI.Archive.Report.TablePresentation.DataGrid.Converters
{
    internal sealed class ArchiveStatusToBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a non-null ArchivedDay, since its status is read without a null
            // check.
            var dayVm = (ArchivedDay)value;
            if (dayVm.ArchiveDayStatus == ArchiveDayStatus.IsArchiveExists)
            {
                return StyleDictionary.OrangeBrush;
            }
            return dayVm.ArchiveDayStatus == ArchiveDayStatus.None ? StyleDictionary.WhiteBrush : StyleDictionary.WhiteBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
