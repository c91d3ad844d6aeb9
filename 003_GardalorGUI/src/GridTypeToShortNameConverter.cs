/*
 * One-way WPF converter that turns a GridTypes value into its short description for display,
 * returning null for GridTypes.None so nothing is shown.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public class GridTypeToShortNameConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-GridTypes value becomes the enum's default value before the None
            // check.
            var gridType = (value as GridTypes?).GetValueOrDefault();
            if (gridType == GridTypes.None)
                return null;

            return GridTypesHelper.TypeDescriptionShort(gridType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
