/*
 * Combines several bound values into one visibility: Visible only when every bool among them is
 * true.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Gardalor.GUI.Messenger
{
    public class BooleanToVisibilityMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values that are not bool, such as unset bindings, are skipped, so an array with no
            // bools at all yields Visible.
            return values.OfType<bool>().All(b => b)? Visibility.Visible: Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
