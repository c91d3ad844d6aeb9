using System.Windows;

namespace GUISDK.Styles
{
    public static class WindowStyleDependencyObject
    {
        public static readonly DependencyProperty MinimizeEnabledProperty = DependencyProperty.RegisterAttached(
            "MinimizeEnabled", typeof(bool), typeof(WindowStyleDependencyObject), new PropertyMetadata(true));

        public static bool GetMinimizeEnabled(DependencyObject element)
        {
            return (bool)element.GetValue(MinimizeEnabledProperty);
        }

        public static void SetMinimizeEnabled(DependencyObject element, bool value)
        {
            element.SetValue(MinimizeEnabledProperty, value);
        }
    }
}
