/*
 * Builds a DrawingBrush of equal-width vertical color stripes from a list of colors, and converts
 * a Color to and from one 32-bit ARGB integer. GetColorFromInt and GetIntFromColor are inverses of
 * each other, so a color stored as an int reads back unchanged.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Gardalor.GUI
{
    public static class BrushColorIntConverterHelper
    {
        public static DrawingBrush GetBrushFromColor(List<Color> colors)
        {
            const double squareWidth = 200;
            const double squareHeight = 200;
            int position = 0;

            var brush = new DrawingBrush();
            var drawgrounGroup = new DrawingGroup();

            // Stripes share a 200x200 square: with 4 colors each is 200/4 = 50 wide, drawn at x =
            // 0, 50, 100 and 150.
            var itemSize = squareWidth;
            if (colors.Count > 0)
                itemSize = squareWidth / colors.Count;

            var height = squareHeight;
            // An empty list still adds one zero-size transparent rectangle, so the brush gets a
            // drawing that paints nothing.
            if (colors.Count == 0)
            {
                var elLine = new GeometryDrawing(
                    new SolidColorBrush(Colors.Transparent), new Pen(Brushes.Black, 0),
                    new RectangleGeometry(new System.Windows.Rect(0, 0, 0, 0)));
                drawgrounGroup.Children.Add(elLine);
            }

            foreach (var color in colors)
            {
                var elLine = new GeometryDrawing(
                    new SolidColorBrush(color), new Pen(Brushes.Black, 0),
                    new RectangleGeometry(new System.Windows.Rect(position * itemSize, 0, itemSize, height)));

                drawgrounGroup.Children.Add(elLine);
                position++;
            }
            brush.Opacity = 1;
            brush.Drawing = drawgrounGroup;
            return brush;
        }

        public static Color GetColorFromInt(int color)
        {
            // Each shift moves one channel into the low byte and the byte cast keeps only those 8
            // bits. For example 0x80FF0000 gives A = 0x80, R = 0xFF and G = B = 0; the arithmetic
            // shift on a negative int does not matter because the cast drops the high bits.
            return Color.FromArgb((byte)(color >> 24), (byte)(color >> 16), (byte)(color >> 8), (byte)(color));
        }

        public static int GetIntFromColor(Color color)
        {
            // When alpha is 128 or more the result is a negative int, and GetColorFromInt reads it
            // back to the same channels.
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }
    }
}
