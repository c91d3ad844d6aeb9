using System.Windows;
using System.Windows.Controls;

namespace GUISDK.Controls
{
    public class HelpButton : ContentControl
    {
        public static readonly DependencyProperty HelpTextProperty =
            DependencyProperty.Register("HelpText", typeof(string), typeof(HelpButton),
                new FrameworkPropertyMetadata(null, (d, e) => ((HelpButton)d).ToolTip = e.NewValue));

        public HelpButton()
        {
            Content = "?";
            VerticalAlignment = VerticalAlignment.Center;
        }

        public string HelpText
        {
            get { return (string)GetValue(HelpTextProperty); }
            set { SetValue(HelpTextProperty, value); }
        }
    }
}
