/*
 * Picks the WPF data template for a VehicleCategories value from four templates assigned as
 * properties, typically in XAML. Items that are not a VehicleCategories value fall back to the
 * base selector.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Gardalor.Analysis;

namespace Gardalor.GUI
{
    internal class VehicleTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BikeTemplate { get; set; }
        public DataTemplate BusTemplate { get; set; }
        public DataTemplate CarTemplate { get; set; }
        public DataTemplate TruckTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (!(item is VehicleCategories))
                return base.SelectTemplate(item, container);

            // Any enum value without its own case, such as a value added to VehicleCategories
            // later, throws instead of silently showing no template.
            switch ((VehicleCategories)item)
            {
                case VehicleCategories.Bike:
                    return BikeTemplate;

                case VehicleCategories.Bus:
                    return BusTemplate;

                case VehicleCategories.Car:
                    return CarTemplate;

                case VehicleCategories.Truck:
                    return TruckTemplate;

                default:
                    throw new ArgumentOutOfRangeException(nameof(item));
            }
        }
    }
}
