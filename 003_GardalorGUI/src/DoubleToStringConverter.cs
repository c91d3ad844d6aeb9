/*
 * Binding converter that shows a double as text in the binding culture and parses text back to a
 * double, returning null when the text does not parse, e.g. "abc".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Gardalor.GUI
{
    public class DoubleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
           return ((double)value).ToString(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result;
            return double.TryParse((string)value, NumberStyles.Float | NumberStyles.AllowThousands, culture, out result) ? result : (double?)null;
        }
    }
}
