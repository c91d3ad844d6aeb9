using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GUISDK.GuiEngine;
using Localization;

namespace Gardalor.GUI.Controls
{
    public class DialogFooter : UserControl
    {
        public DialogFooter()
        {
            var okButton = new Button { MinWidth = 80, IsDefault = true };
            okButton.SetBinding(ContentProperty, new Binding(nameof(DialogPresenter.OkButtonText)));
            okButton.SetBinding(Button.CommandProperty, new Binding(nameof(DialogPresenter.OkCommand)));

            var cancelButton = new Button { MinWidth = 80, IsCancel = true, Margin = new Thickness(8, 0, 0, 0), Content = Strings.GUI.SslCertificate.Cancel };
            cancelButton.SetBinding(Button.CommandProperty, new Binding(nameof(DialogPresenter.CancelCommand)));

            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(okButton);
            panel.Children.Add(cancelButton);
            Content = panel;
        }
    }
}
