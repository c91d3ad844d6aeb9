using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Gardalor.GUI
{
    public static class ShadeEffect
    {
        private static ShadeAdorner _adorner;

        public static void ApplyShade(UIElement controlForSelecting)
        {
            RemoveShade();
            if (controlForSelecting == null)
                return;

            var layer = AdornerLayer.GetAdornerLayer(controlForSelecting);
            if (layer == null)
                return;

            _adorner = new ShadeAdorner(controlForSelecting);
            layer.Add(_adorner);
        }

        public static void RemoveShade()
        {
            if (_adorner == null)
                return;

            AdornerLayer.GetAdornerLayer(_adorner.AdornedElement)?.Remove(_adorner);
            _adorner = null;
        }

        private sealed class ShadeAdorner : Adorner
        {
            private const double ShadeExtent = 10000;
            private static readonly Brush ShadeBrush = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));

            public ShadeAdorner(UIElement adornedElement)
                : base(adornedElement)
            {
                IsHitTestVisible = false;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                var selected = new Rect(AdornedElement.RenderSize);
                var everything = new Rect(-ShadeExtent, -ShadeExtent, 2 * ShadeExtent, 2 * ShadeExtent);
                var shade = new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(everything), new RectangleGeometry(selected));
                drawingContext.DrawGeometry(ShadeBrush, null, shade);
            }
        }
    }
}
