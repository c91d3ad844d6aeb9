/*
 * Returns minus half of a width, for example 80 gives −40, so an element can be shifted left to
 * centre it; zero gives 0.0 and a non-double value null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Gardalor.GUI.Timeline
{
    internal class WidthToMinusHalfWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var width = value as double?;

            if (width == 0)
                return 0.0;

            return -width/2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
