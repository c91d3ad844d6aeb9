using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace GUISDK
{
    public class SearchTextBox : ContentControl
    {
        public SearchTextBox()
        {
            var textBox = new TextBox();
            textBox.SetBinding(TextBox.TextProperty, new Binding("Text") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            var results = new ListBox { DisplayMemberPath = "Name", MinWidth = 150 };
            results.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("SearchListContent"));
            results.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedItem") { Mode = BindingMode.TwoWay });

            var popup = new Popup { Child = results, PlacementTarget = textBox, Placement = PlacementMode.Bottom, StaysOpen = false };
            popup.SetBinding(Popup.IsOpenProperty, new Binding("IsSearchOpened") { Mode = BindingMode.TwoWay });

            var panel = new Grid();
            panel.Children.Add(textBox);
            panel.Children.Add(popup);
            Content = panel;
        }
    }
}
