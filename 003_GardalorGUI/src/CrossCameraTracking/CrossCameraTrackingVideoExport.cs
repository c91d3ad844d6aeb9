using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CrossCameraTrackingText = Localization.Strings.GUI.CrossCameraTracking;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Окно хода выгрузки видео сопровождения с кнопкой прерывания.
    /// </summary>
    internal class CrossCameraTrackingVideoExport : Window
    {
        public CrossCameraTrackingVideoExport()
        {
            Title = CrossCameraTrackingText.VideoExport;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var interruptButton = new Button { Content = "\u2715", MinWidth = 80, Margin = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Right };
            interruptButton.SetBinding(Button.CommandProperty, new Binding(nameof(CrossCameraTrackingVideoExportVm.InterruptCommand)));
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Width = 300, Height = 16, Margin = new Thickness(8) });
            panel.Children.Add(interruptButton);
            Content = panel;
        }
    }
}
