// Stand-in for the VIBlend WPF editors library: a text box that edits a date and time Value,
// parsing what is typed in the current culture, and raises ValueChanged whenever Value changes.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VIBlend.WPF.Controls
{
    public class DateTimePicker : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(DateTime?), typeof(DateTimePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnValuePropertyChanged));

        private bool _isUpdatingFromText;
        private bool _isUpdatingText;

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

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_isUpdatingText)
            {
                return;
            }

            DateTime parsed;
            if (DateTime.TryParse(Text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out parsed))
            {
                _isUpdatingFromText = true;
                try
                {
                    Value = parsed;
                }
                finally
                {
                    _isUpdatingFromText = false;
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                UpdateText();
            }

            base.OnKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            UpdateText();
            base.OnLostKeyboardFocus(e);
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DateTimePicker picker = (DateTimePicker)d;
            if (!picker._isUpdatingFromText)
            {
                picker.UpdateText();
            }

            picker.ValueChanged?.Invoke(picker, new DateTimeValueEventArgs());
        }

        private void UpdateText()
        {
            DateTime? value = Value;
            string text = value.HasValue ? value.Value.ToString("G", CultureInfo.CurrentCulture) : string.Empty;
            if (Text == text)
            {
                return;
            }

            _isUpdatingText = true;
            try
            {
                Text = text;
                CaretIndex = text.Length;
            }
            finally
            {
                _isUpdatingText = false;
            }
        }
    }
}
