using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GUISDK.Themes
{
    public static class StyleDictionary
    {
        public static readonly FontFamily RegularFontFamily = new FontFamily("Segoe UI");

        public static readonly double RegularFontSize = 12;

        private const double MediumFontSize = 14;

        private static readonly Brush DarkBrush = CreateFrozenBrush(Color.FromRgb(0x33, 0x33, 0x33));

        public static readonly Brush GrayBrush = CreateFrozenBrush(Color.FromRgb(0x80, 0x80, 0x80));

        public static readonly Brush OrangeBrush = CreateFrozenBrush(Color.FromRgb(0xF7, 0x94, 0x1D));

        public static readonly Brush DarkGrayBrush = CreateFrozenBrush(Color.FromRgb(0x55, 0x55, 0x55));

        public static readonly SolidColorBrush LightGrayBrush = (SolidColorBrush)CreateFrozenBrush(Color.FromRgb(0xD3, 0xD3, 0xD3));

        public static readonly Style LightToolTipStyle = CreateLightToolTipStyle();

        public static readonly Style DarkMediumTextBlockStyle = CreateDarkMediumTextBlockStyle();

        public static readonly Style DarkSmallTextBlockStyle = CreateDarkSmallTextBlockStyle();

        public static readonly double ConfiguratorComponentsHeight = 26;

        public static readonly double DisabledOpacity = 0.5;

        public static readonly double ComponentOpacity = 0.85;

        public static readonly Brush AlmostBlackBrushClient = CreateFrozenBrush(Color.FromRgb(0x1A, 0x1A, 0x1A));

        public static readonly double Configurator14FontSize = MediumFontSize;

        public static readonly Brush WhiteBrush = CreateFrozenBrush(Colors.White);

        public static readonly Brush LightBrush = CreateFrozenBrush(Color.FromRgb(0xF2, 0xF2, 0xF2));

        public static readonly Brush MediumGrayBrush = CreateFrozenBrush(Color.FromRgb(0x80, 0x80, 0x80));

        public static readonly SolidColorBrush BlueBrush = (SolidColorBrush)CreateFrozenBrush(Color.FromRgb(0x1E, 0x6F, 0xC8));

        public static readonly Brush BlueBrushForMouseOver = CreateFrozenBrush(Color.FromRgb(0x3A, 0x8B, 0xE4));

        public static readonly Brush GrayBrushForListBoxHeader = CreateFrozenBrush(Color.FromRgb(0xA0, 0xA0, 0xA0));

        public static readonly Brush DisabledGrayBrush = CreateFrozenBrush(Color.FromRgb(0xC8, 0xC8, 0xC8));

        public static readonly Brush HatchedDarkWhiteBrush = CreateHatchedBrush(Colors.White, Color.FromRgb(0x55, 0x55, 0x55));

        public static readonly Brush HatchedDarkOrangeBrush = CreateHatchedBrush(Color.FromRgb(0xF7, 0x94, 0x1D), Color.FromRgb(0x55, 0x55, 0x55));

        public static readonly Style BodyTextTextBlockStyle = CreateTextBlockStyle(RegularFontSize);

        public static readonly Style SmallBodyTextTextBlockStyle = CreateTextBlockStyle(RegularFontSize - 1);

        public static readonly Style TextBoxStyle = CreateStyle(typeof(TextBox));

        public static readonly Style ComboBoxStyle = CreateStyle(typeof(ComboBox));

        public static readonly Style BlueButtonImageStyle = CreateStyle(typeof(Button));

        public static readonly Style BlueButtonTextStyle = CreateStyle(typeof(Button));

        public static readonly Style WindowBottomButtonStyle = CreateStyle(typeof(Button));

        public static readonly Style WindowBottomCancelButtonStyle = CreateStyle(typeof(Button));

        public static readonly Style WindowStyle = CreateStyle(typeof(Window));

        private static Style CreateLightToolTipStyle()
        {
            var style = new Style(typeof(ToolTip));
            style.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.White));
            style.Setters.Add(new Setter(Control.ForegroundProperty, Brushes.Black));
            return style;
        }

        private static Style CreateDarkSmallTextBlockStyle()
        {
            var style = new Style(typeof(TextBlock));
            style.Setters.Add(new Setter(TextBlock.FontFamilyProperty, RegularFontFamily));
            style.Setters.Add(new Setter(TextBlock.FontSizeProperty, RegularFontSize - 1));
            style.Setters.Add(new Setter(TextBlock.ForegroundProperty, DarkBrush));
            style.Seal();
            return style;
        }

        private static Style CreateDarkMediumTextBlockStyle()
        {
            var style = new Style(typeof(TextBlock));
            style.Setters.Add(new Setter(TextBlock.FontFamilyProperty, RegularFontFamily));
            style.Setters.Add(new Setter(TextBlock.FontSizeProperty, MediumFontSize));
            style.Setters.Add(new Setter(TextBlock.ForegroundProperty, DarkBrush));
            style.Setters.Add(new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));
            style.Seal();
            return style;
        }

        private static Style CreateTextBlockStyle(double fontSize)
        {
            var style = new Style(typeof(TextBlock));
            style.Setters.Add(new Setter(TextBlock.FontFamilyProperty, RegularFontFamily));
            style.Setters.Add(new Setter(TextBlock.FontSizeProperty, fontSize));
            style.Setters.Add(new Setter(TextBlock.ForegroundProperty, DarkBrush));
            style.Seal();
            return style;
        }

        private static Style CreateStyle(System.Type targetType)
        {
            var style = new Style(targetType);
            style.Setters.Add(new Setter(Control.FontFamilyProperty, RegularFontFamily));
            style.Setters.Add(new Setter(Control.FontSizeProperty, RegularFontSize));
            style.Seal();
            return style;
        }

        private static Brush CreateHatchedBrush(Color background, Color line)
        {
            var drawing = new DrawingGroup();
            drawing.Children.Add(new GeometryDrawing(CreateFrozenBrush(background), null, new RectangleGeometry(new Rect(0, 0, 8, 8))));
            drawing.Children.Add(new GeometryDrawing(null, new Pen(CreateFrozenBrush(line), 1), new LineGeometry(new Point(0, 8), new Point(8, 0))));
            var brush = new DrawingBrush(drawing)
            {
                TileMode = TileMode.Tile,
                Viewport = new Rect(0, 0, 8, 8),
                ViewportUnits = BrushMappingMode.Absolute
            };
            brush.Freeze();
            return brush;
        }

        private static Brush CreateFrozenBrush(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}
