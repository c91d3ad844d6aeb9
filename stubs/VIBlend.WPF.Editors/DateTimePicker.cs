// Stand-in for the VIBlend WPF editors library: a text box that edits a date and time Value,
// parsing what is typed in the current culture, and raises ValueChanged whenever Value changes.
using System;
using System.Globalization;
using System.Windows;

namespace VIBlend.WPF.Controls
{
    public class DateTimePicker : TextValueEditor
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(DateTime?), typeof(DateTimePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnValuePropertyChanged));

        public DateTime? Value
        {
            get
            {
                return (DateTime?)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        public event EventHandler<DateTimeValueEventArgs> ValueChanged;

        private protected override void SetValueFromText(string text)
        {
            DateTime parsed;
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out parsed))
            {
                Value = parsed;
            }
        }

        private protected override string FormatValue()
        {
            DateTime? value = Value;
            return value.HasValue ? value.Value.ToString("G", CultureInfo.CurrentCulture) : string.Empty;
        }

        private protected override void RaiseValueChanged()
        {
            ValueChanged?.Invoke(this, new DateTimeValueEventArgs());
        }
    }
}
