/*
 * Binding converter that shifts a coordinate by half a size. It subtracts on the way to the target
 * and adds the amount back on the way to the source.
 */
using System;
using System.Windows.Data;

namespace Gardalor.GUI
{
    internal class PositionConveter : IValueConverter
    {
        public static readonly PositionConveter Instance = new PositionConveter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter may be an int or a double; anything else, such as a XAML string, keeps
            // the default of 10. The value must be a boxed double. With value 100 and parameter
            // 20, Convert gives 90, and ConvertBack turns 90 back into 100.
            double param = 10;

            if (parameter is int)
            {
                param = (int) parameter;
            }

            if (parameter is double)
            {
                param = (double) parameter;
            }

            return ((double) value) - (param/2.0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double param = 10;

            if (parameter is int)
            {
                param = (int)parameter;
            }

            if (parameter is double)
            {
                param = (double)parameter;
            }

            return ((double)value) + (param / 2.0);
        }
    }
}
