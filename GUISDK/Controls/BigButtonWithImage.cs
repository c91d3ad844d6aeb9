using System.Windows;
using System.Windows.Controls;

namespace GUISDK.Controls
{
    public class BigButtonWithImage : Button
    {
        public static readonly DependencyProperty PathImageProperty =
            DependencyProperty.Register("PathImage", typeof(DataTemplate), typeof(BigButtonWithImage),
                new FrameworkPropertyMetadata(null, OnPathImageChanged));

        public DataTemplate PathImage
        {
            get { return (DataTemplate)GetValue(PathImageProperty); }
            set { SetValue(PathImageProperty, value); }
        }

        private static void OnPathImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (BigButtonWithImage)d;
            button.ContentTemplate = (DataTemplate)e.NewValue;
            button.Content = new object();
        }
    }
}
