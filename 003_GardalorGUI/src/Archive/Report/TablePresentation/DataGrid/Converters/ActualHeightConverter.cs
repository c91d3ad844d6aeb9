/*
 * Subtracts a fixed 180 from a boxed double height, for example 600 becomes 420.
 */
using System;
using System.Windows.Data;

namespace Gardalor.GUI.Archive.Report.TablePresentation.DataGrid.Converters
{
    public class ActualHeightConverter : IValueConverter
    {
        private const int Height = 180;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a boxed double makes the unboxing throw.
            return (double)value - Height;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
