/*
 * Picks a cell background for one ArchivedDay. A null value or a weekday gives Transparent. A
 * Saturday or Sunday gives a hatched orange brush when archive exists and a hatched white brush
 * otherwise. For example, a Sunday with IsArchiveExists gets the hatched orange brush.
 */
using System;
using System.Windows.Media;
using System.Windows.Data;
using Gardalor.GUI.Archive.Report.ArchiveInfo;
using GUISDK.Themes;

namespace Gardalor.GUI.Archive.Report.TablePresentation.DataGrid.Converters
{
    public class DayBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null value of another type makes this cast throw.
            var dayVm = (ArchivedDay)value;
            
            if (dayVm == null)
            {
                return Brushes.Transparent;
            }
            
            var date = dayVm.DateTime;
            var sunday = date.DayOfWeek == DayOfWeek.Sunday;            
            var saturday = date.DayOfWeek == DayOfWeek.Saturday;
            
            if (!(saturday || sunday))
            {
                return Brushes.Transparent;
            }
            
            if (dayVm.ArchiveDayStatus != ArchiveDayStatus.IsArchiveExists)
            {
                return StyleDictionary.HatchedDarkWhiteBrush;
            }
            
            return StyleDictionary.HatchedDarkOrangeBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
