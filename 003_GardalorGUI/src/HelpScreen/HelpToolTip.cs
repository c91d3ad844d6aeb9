using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Gardalor.GUI.HelpScreen
{
    public class HelpToolTip
    {
        private readonly Popup _popup;

        internal HelpToolTip(FrameworkElement target, string text, HelpToolTipType type, UIElement[] images)
        {
            Target = target;
            Text = text;
            Type = type;

            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            if (images != null)
            {
                foreach (var image in images)
                {
                    if (image != null)
                        panel.Children.Add(image);
                }
            }
            panel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, MaxWidth = 320, Margin = new Thickness(6), VerticalAlignment = VerticalAlignment.Center });
            if (type == HelpToolTipType.Closeable)
            {
                var closeButton = new Button { Content = "\u2715", Width = 20, Height = 20, VerticalAlignment = VerticalAlignment.Top };
                closeButton.Click += (s, e) => Hide();
                panel.Children.Add(closeButton);
            }

            _popup = new Popup
            {
                PlacementTarget = target,
                AllowsTransparency = true,
                StaysOpen = true,
                Child = new Border
                {
                    Background = new SolidColorBrush(Color.FromRgb(0xFF, 0xF8, 0xC4)),
                    BorderBrush = Brushes.Gray,
                    BorderThickness = new Thickness(1),
                    Padding = new Thickness(4),
                    Child = panel
                }
            };
        }

        public FrameworkElement Target { get; }

        public string Text { get; }

        public HelpToolTipType Type { get; }

        public HelpToolTipLocation Location { get; set; }

        public Point Offset { get; set; }

        public bool IsShown
        {
            get { return _popup.IsOpen; }
        }

        internal void Show()
        {
            _popup.Placement = Location == HelpToolTipLocation.Top ? PlacementMode.Top : PlacementMode.Bottom;
            _popup.HorizontalOffset = Offset.X;
            _popup.VerticalOffset = Offset.Y;
            _popup.IsOpen = true;
        }

        internal void Hide()
        {
            _popup.IsOpen = false;
        }
    }
}
