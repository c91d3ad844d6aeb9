/*
 * Converts between an enum value and a bool for a binding whose ConverterParameter names one enum
 * member, so each control in a group can stand for one member: Convert yields true when the bound
 * value equals that member, and ConvertBack turns true back into it.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Gardalor.GUI
{
    public class EnumBooleanConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, 
          System.Globalization.CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            // A value with no named member in its enum, such as a cast number, yields UnsetValue
            // instead of false.
            if (!Enum.IsDefined(value.GetType(), value)) return DependencyProperty.UnsetValue;

            if (Enum.Parse(value.GetType(), parameterString).Equals(value))
                return true;
            else
                return false;
        }
        public object ConvertBack(object value, Type targetType, object parameter, 
          System.Globalization.CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            // Returning DoNothing for false leaves the source unchanged, so only the control that
            // becomes true writes a value.
            if (false.Equals(value))
                return Binding.DoNothing;

            return Enum.Parse(targetType, parameterString);
        }
        #endregion
    }
}
