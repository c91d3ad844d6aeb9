/*
 * One-way binding converter that shows a MessageBoxButtonType as its enum name; ConvertBack
 * throws, so it cannot back a two-way binding.
 */
using System;
using System.Windows.Data;

namespace Gardalor.GUI
{
    public class MessageButtonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((MessageBoxButtonType)value).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
