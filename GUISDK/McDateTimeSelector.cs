using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace GUISDK
{
    /// <summary>
    /// Picks a local date and time: a date picker for the day and a text box for the time of day.
    /// </summary>
    public class McDateTimeSelector : ContentControl
    {
        private const string TimeFormat = "HH:mm:ss";

        public static readonly DependencyProperty DateTimeLocalProperty = DependencyProperty.Register(
            nameof(DateTimeLocal), typeof(DateTime), typeof(McDateTimeSelector),
            new FrameworkPropertyMetadata(DateTime.Now, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDateTimeLocalChanged));

        private readonly DatePicker _datePicker = new DatePicker();
        private readonly TextBox _timeTextBox = new TextBox { MinWidth = 60 };
        private bool _isUpdating;

        public McDateTimeSelector()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(_datePicker);
            panel.Children.Add(_timeTextBox);
            Content = panel;

            _datePicker.SelectedDateChanged += (sender, args) => UpdateFromParts();
            _timeTextBox.LostFocus += (sender, args) => UpdateFromParts();
            ShowParts(DateTimeLocal);
        }

        public DateTime DateTimeLocal
        {
            get { return (DateTime)GetValue(DateTimeLocalProperty); }
            set { SetValue(DateTimeLocalProperty, value); }
        }

        private static void OnDateTimeLocalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((McDateTimeSelector)d).ShowParts((DateTime)e.NewValue);
        }

        private void ShowParts(DateTime dateTime)
        {
            if (_isUpdating)
            {
                return;
            }

            _isUpdating = true;
            _datePicker.SelectedDate = dateTime.Date;
            _timeTextBox.Text = dateTime.ToString(TimeFormat, CultureInfo.CurrentCulture);
            _isUpdating = false;
        }

        private void UpdateFromParts()
        {
            if (_isUpdating || _datePicker.SelectedDate == null)
            {
                return;
            }

            TimeSpan time;
            if (!TimeSpan.TryParse(_timeTextBox.Text, CultureInfo.CurrentCulture, out time))
            {
                time = DateTimeLocal.TimeOfDay;
            }

            _isUpdating = true;
            DateTimeLocal = _datePicker.SelectedDate.Value.Date + time;
            _isUpdating = false;
            _timeTextBox.Text = DateTimeLocal.ToString(TimeFormat, CultureInfo.CurrentCulture);
        }
    }
}
