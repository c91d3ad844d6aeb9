using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GUISDK
{
    public static class SdkGui
    {
        private static readonly Brush DarkBackground = new SolidColorBrush(Color.FromRgb(0x2B, 0x2B, 0x2B));

        public static bool IsInDesignMode => DesignerProperties.GetIsInDesignMode(new DependencyObject());

        public static void InitializeDarkScrollViewer()
        {
            var resources = Application.Current?.Resources;
            if (resources == null || resources.Contains(typeof(ScrollViewer)))
                return;

            var style = new Style(typeof(ScrollViewer));
            style.Setters.Add(new Setter(Control.BackgroundProperty, DarkBackground));
            resources.Add(typeof(ScrollViewer), style);
        }
    }
}
