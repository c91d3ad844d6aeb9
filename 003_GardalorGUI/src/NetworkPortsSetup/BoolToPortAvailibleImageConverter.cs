/*
 * Turns a bool into one of two shared icons: green for true and red for false. Both images are
 * loaded once from pack URIs in the GUI assembly and reused by every binding. The bound value must
 * be a bool, as it is cast directly. Converting back always returns null.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Gardalor.GUI.NetworkPortsSetup
{
    public class BoolToPortAvailibleImageConverter : IValueConverter
    {
        private static readonly BitmapImage AvailiblePortImage = new BitmapImage(new Uri("pack://application:,,,/GUI;component/Images/circle_green.ico"));
        private static readonly BitmapImage UnavailiblePortImage = new BitmapImage(new Uri("pack://application:,,,/GUI;component/Images/circle_red.ico"));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((bool)value) ? AvailiblePortImage : UnavailiblePortImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
