/*
 * Links radio buttons to a Proportion setting. Each button passes its own Proportion as the
 * converter parameter and shows as checked when the bound value equals it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Gardalor.GUI
{
    public class RadioButtonToProportionTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Proportion proportion = (Proportion)value;
            if (((Proportion)parameter).Equals(proportion))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only a button that becomes checked writes its own Proportion back to the source; one that
        /// becomes unchecked leaves the new selection in place.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (false.Equals(value))
                return Binding.DoNothing;

            return (Proportion)parameter;
        }
    }
}
