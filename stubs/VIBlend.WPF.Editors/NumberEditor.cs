// Stand-in for the VIBlend WPF editors library: a text box that edits a decimal Value kept
// between Minimum and Maximum, and raises ValueChanged whenever Value changes.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VIBlend.WPF.Controls
{
    public class NumberEditor : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(decimal), typeof(NumberEditor),
                new FrameworkPropertyMetadata(0m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnValuePropertyChanged, CoerceValueProperty));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(nameof(Minimum), typeof(decimal), typeof(NumberEditor),
                new PropertyMetadata(decimal.MinValue, OnRangePropertyChanged));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(nameof(Maximum), typeof(decimal), typeof(NumberEditor),
                new PropertyMetadata(decimal.MaxValue, OnRangePropertyChanged));

        private bool _isUpdatingFromText;
        private bool _isUpdatingText;

        public NumberEditor()
        {
            UpdateText();
        }

        public decimal Value
        {
            get
            {
                return (decimal)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        public decimal Minimum
        {
            get
            {
                return (decimal)GetValue(MinimumProperty);
            }
            set
            {
                SetValue(MinimumProperty, value);
            }
        }

        public decimal Maximum
        {
            get
            {
                return (decimal)GetValue(MaximumProperty);
            }
            set
            {
                SetValue(MaximumProperty, value);
            }
        }

        public event EventHandler<ValueChangedEditorEventArgs> ValueChanged;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_isUpdatingText)
            {
                return;
            }

            decimal parsed;
            if (decimal.TryParse(Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out parsed))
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
            NumberEditor editor = (NumberEditor)d;
            if (!editor._isUpdatingFromText)
            {
                editor.UpdateText();
            }

            editor.ValueChanged?.Invoke(editor, new ValueChangedEditorEventArgs());
        }

        private static object CoerceValueProperty(DependencyObject d, object baseValue)
        {
            NumberEditor editor = (NumberEditor)d;
            decimal value = (decimal)baseValue;
            if (value > editor.Maximum)
            {
                return editor.Maximum;
            }

            if (value < editor.Minimum)
            {
                return editor.Minimum;
            }

            return value;
        }

        private static void OnRangePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        private void UpdateText()
        {
            string text = Value.ToString("G29", CultureInfo.CurrentCulture);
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
