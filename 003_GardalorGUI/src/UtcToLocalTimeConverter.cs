using System;
using System.Globalization;
using System.Windows.Data;

namespace Gardalor.GUI
{
    /// <summary>
    /// Показывает время UTC как местное и возвращает введенное местное время как UTC.
    /// </summary>
    public class UtcToLocalTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc).ToLocalTime();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((DateTime)value).ToUniversalTime();
        }
    }
}
