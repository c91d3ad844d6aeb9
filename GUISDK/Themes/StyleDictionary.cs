using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GUISDK.Themes
{
    public static class StyleDictionary
    {
        public static readonly FontFamily RegularFontFamily = new FontFamily("Segoe UI");

        public static readonly double RegularFontSize = 12;

        public static readonly Style LightToolTipStyle = CreateLightToolTipStyle();

        private static Style CreateLightToolTipStyle()
        {
            var style = new Style(typeof(ToolTip));
            style.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.White));
            style.Setters.Add(new Setter(Control.ForegroundProperty, Brushes.Black));
            return style;
        }
    }
}
