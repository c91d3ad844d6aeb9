using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Gardalor.GUI.Security;
using Localization;

namespace Gardalor.GUI.Controls
{
    public class SslCertificateInfoView : UserControl
    {
        public SslCertificateInfoView()
        {
            var grid = new Grid { Margin = new Thickness(8) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            AddRow(grid, Strings.GUI.SslCertificate.Server, nameof(SslCertificateInfoVm.ServerUrl));
            AddRow(grid, Strings.GUI.SslCertificate.IssuedTo, nameof(SslCertificateInfoVm.IssuedTo));
            AddRow(grid, Strings.GUI.SslCertificate.IssuedBy, nameof(SslCertificateInfoVm.IssuedBy));
            AddRow(grid, Strings.GUI.SslCertificate.ValidFrom, nameof(SslCertificateInfoVm.ValidFrom));
            var validToValue = AddRow(grid, Strings.GUI.SslCertificate.ValidTo, nameof(SslCertificateInfoVm.ValidTo));
            AddRow(grid, Strings.GUI.SslCertificate.Thumbprint, nameof(SslCertificateInfoVm.Thumbprint));

            var expiredStyle = new Style(typeof(TextBlock));
            var expiredTrigger = new DataTrigger { Binding = new Binding(nameof(SslCertificateInfoVm.IsExpired)), Value = true };
            expiredTrigger.Setters.Add(new Setter(TextBlock.ForegroundProperty, Brushes.DarkRed));
            expiredStyle.Triggers.Add(expiredTrigger);
            validToValue.Style = expiredStyle;

            Content = grid;
        }

        private static TextBlock AddRow(Grid grid, string label, string valuePath)
        {
            var row = grid.RowDefinitions.Count;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var labelBlock = new TextBlock { Text = label, Margin = new Thickness(0, 2, 12, 2) };
            Grid.SetRow(labelBlock, row);
            grid.Children.Add(labelBlock);

            var valueBlock = new TextBlock { Margin = new Thickness(0, 2, 0, 2), TextWrapping = TextWrapping.Wrap, MaxWidth = 420 };
            valueBlock.SetBinding(TextBlock.TextProperty, new Binding(valuePath) { Mode = BindingMode.OneWay });
            Grid.SetRow(valueBlock, row);
            Grid.SetColumn(valueBlock, 1);
            grid.Children.Add(valueBlock);
            return valueBlock;
        }
    }
}
