/*
 * WPF value converter that turns a number into a Thickness with only the bottom side set, so 12
 * gives a margin of 0,0,0,12; converting back is unsupported and throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Gardalor.GUI.IssueNotification
{
    class IntToBottomMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new Thickness(0, 0, 0, System.Convert.ToDouble(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
