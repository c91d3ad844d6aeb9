using System.Windows.Media;
using GUISDK.Themes;

namespace Gardalor.GUI
{
    public static class GUIColorCollection
    {
        public static readonly Brush OrangeBrush = StyleDictionary.OrangeBrush;

        public static readonly Brush WhiteBrush = StyleDictionary.WhiteBrush;

        public static readonly Brush GrayBrush = StyleDictionary.GrayBrush;

        public static readonly Brush BeigeBrush = CreateFrozenBrush(Color.FromRgb(0xF5, 0xF5, 0xDC));

        private static Brush CreateFrozenBrush(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}
