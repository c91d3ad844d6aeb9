/*
 * Maps a VehicleCategories value to the matching one of four icon geometries supplied through
 * properties. It converts one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Gardalor.Analysis;

namespace Gardalor.GUI
{
    internal class VehicleCategoryVmToIconConverter : IValueConverter
    {
        /// <summary>
        /// An icon that is never assigned stays null, and the binding then receives null for that
        /// category.
        /// </summary>
        public PathGeometry BikeIcon { get; set; }

        public PathGeometry BusIcon { get; set; }

        public PathGeometry CarIcon { get; set; }

        public PathGeometry TruckIcon { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be the category enum itself, not a VehicleCategoryVm. Anything
            // else, including null, throws.
            if (!(value is VehicleCategories))
            {
                throw new ArgumentException(nameof(value));
            }

            var category = (VehicleCategories)value;
            switch (category)
            {
                case VehicleCategories.Bike:
                    return BikeIcon;

                case VehicleCategories.Bus:
                    return BusIcon;

                case VehicleCategories.Car:
                    return CarIcon;

                case VehicleCategories.Truck:
                    return TruckIcon;

                // A category with no icon case here throws, so a new enum member needs its own
                // property and case.
                default:
                    throw new ArgumentOutOfRangeException(nameof(value));
            }
        }

        /// <summary>
        /// Binding back to the source is not possible and always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
