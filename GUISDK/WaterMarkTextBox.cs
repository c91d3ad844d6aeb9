using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GUISDK
{
    public class WaterMarkTextBox : ContentControl
    {
        private readonly TextBox _textBox;
        private readonly TextBlock _waterMark;

        public WaterMarkTextBox()
        {
            _textBox = new TextBox();
            _waterMark = new TextBlock
            {
                IsHitTestVisible = false,
                Foreground = Brushes.Gray,
                Margin = new Thickness(4, 2, 4, 2),
                VerticalAlignment = VerticalAlignment.Center
            };
            _textBox.TextChanged += (s, e) => UpdateWaterMark();

            var panel = new Grid();
            panel.Children.Add(_textBox);
            panel.Children.Add(_waterMark);
            Content = panel;
        }

        public string DefaultText
        {
            get { return _waterMark.Text; }
            set { _waterMark.Text = value; }
        }

        public string InputText
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        public TextBox GetTextBox()
        {
            return _textBox;
        }

        private void UpdateWaterMark()
        {
            _waterMark.Visibility = string.IsNullOrEmpty(_textBox.Text) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
