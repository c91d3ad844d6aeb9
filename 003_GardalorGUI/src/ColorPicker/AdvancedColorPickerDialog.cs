using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Gardalor.GUI.ColorPicker
{
    /// <summary>
    /// Picks any colour by its red, green and blue parts; OK or Cancel raise DialogResultEvent with DialogEventArgs.
    /// </summary>
    public class AdvancedColorPickerDialog : UserControl
    {
        private readonly Slider _red = CreateSlider();
        private readonly Slider _green = CreateSlider();
        private readonly Slider _blue = CreateSlider();
        private readonly Border _preview = new Border { Height = 32, Margin = new Thickness(0, 4, 0, 4), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };

        public event EventHandler DialogResultEvent;

        public AdvancedColorPickerDialog()
        {
            var panel = new StackPanel { MinWidth = 240 };
            panel.Children.Add(_red);
            panel.Children.Add(_green);
            panel.Children.Add(_blue);
            panel.Children.Add(_preview);

            var okButton = new Button { Content = "OK", Width = 80, Margin = new Thickness(4, 0, 4, 0), IsDefault = true };
            okButton.Click += (s, e) => RaiseDialogResult(DialogResult.Ok);
            var cancelButton = new Button { Content = "Cancel", Width = 80, Margin = new Thickness(4, 0, 4, 0), IsCancel = true };
            cancelButton.Click += (s, e) => RaiseDialogResult(DialogResult.Cancel);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);
            panel.Children.Add(buttons);

            foreach (var slider in new[] { _red, _green, _blue })
                slider.ValueChanged += (s, e) => _preview.Background = new SolidColorBrush(SelectedColor);
            _preview.Background = new SolidColorBrush(SelectedColor);

            Content = panel;
        }

        private Color SelectedColor => Color.FromRgb((byte)_red.Value, (byte)_green.Value, (byte)_blue.Value);

        private void RaiseDialogResult(DialogResult result)
        {
            DialogResultEvent?.Invoke(this, new DialogEventArgs { DialogResult = result, SelectedColor = new SolidColorBrush(SelectedColor) });
        }

        private static Slider CreateSlider()
        {
            return new Slider { Minimum = 0, Maximum = 255, IsSnapToTickEnabled = true, TickFrequency = 1, Margin = new Thickness(0, 2, 0, 2) };
        }
    }
}
