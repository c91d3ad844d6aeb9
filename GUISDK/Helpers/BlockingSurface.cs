using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GUISDK.Helpers
{
    public class BlockingSurface : UserControl
    {
        public static readonly DependencyProperty ShouldBlockingProperty =
            DependencyProperty.Register(nameof(ShouldBlocking), typeof(bool), typeof(BlockingSurface), new PropertyMetadata(true, OnShouldBlockingChanged));

        private static readonly Brush BlockingBrush = CreateBlockingBrush();

        public BlockingSurface()
        {
            ApplyBlocking(true);
        }

        public bool ShouldBlocking
        {
            get { return (bool)GetValue(ShouldBlockingProperty); }
            set { SetValue(ShouldBlockingProperty, value); }
        }

        private static Brush CreateBlockingBrush()
        {
            var brush = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));
            brush.Freeze();
            return brush;
        }

        private static void OnShouldBlockingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BlockingSurface)d).ApplyBlocking((bool)e.NewValue);
        }

        private void ApplyBlocking(bool shouldBlock)
        {
            // A blocking surface covers what lies below it and takes its input; a non-blocking one lets input through.
            Background = shouldBlock ? BlockingBrush : null;
            IsHitTestVisible = shouldBlock;
        }
    }
}
