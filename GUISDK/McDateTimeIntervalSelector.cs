using System;
using System.Windows;
using System.Windows.Controls;

namespace GUISDK
{
    /// <summary>
    /// Picks a local interval: a selector for its start and one for its end.
    /// </summary>
    public class McDateTimeIntervalSelector : ContentControl
    {
        public static readonly DependencyProperty DateTimeLocalStartProperty = DependencyProperty.Register(
            nameof(DateTimeLocalStart), typeof(DateTime), typeof(McDateTimeIntervalSelector),
            new FrameworkPropertyMetadata(DateTime.Now.AddHours(-6), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((McDateTimeIntervalSelector)d)._start.DateTimeLocal = (DateTime)e.NewValue));

        public static readonly DependencyProperty DateTimeLocalEndProperty = DependencyProperty.Register(
            nameof(DateTimeLocalEnd), typeof(DateTime), typeof(McDateTimeIntervalSelector),
            new FrameworkPropertyMetadata(DateTime.Now, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((McDateTimeIntervalSelector)d)._end.DateTimeLocal = (DateTime)e.NewValue));

        private readonly McDateTimeSelector _start = new McDateTimeSelector();
        private readonly McDateTimeSelector _end = new McDateTimeSelector();

        public McDateTimeIntervalSelector()
        {
            var panel = new StackPanel();
            panel.Children.Add(_start);
            panel.Children.Add(_end);
            Content = panel;
            _start.DateTimeLocal = DateTimeLocalStart;
            _end.DateTimeLocal = DateTimeLocalEnd;
        }

        public DateTime DateTimeLocalStart
        {
            get { return (DateTime)GetValue(DateTimeLocalStartProperty); }
            set { SetValue(DateTimeLocalStartProperty, value); }
        }

        public DateTime DateTimeLocalEnd
        {
            get { return (DateTime)GetValue(DateTimeLocalEndProperty); }
            set { SetValue(DateTimeLocalEndProperty, value); }
        }

        /// <summary>
        /// Hands the times shown in the selectors on to the bound interval.
        /// </summary>
        public void UpdateTime()
        {
            DateTimeLocalStart = _start.DateTimeLocal;
            DateTimeLocalEnd = _end.DateTimeLocal;
        }
    }
}
