// Stand-in for the VIBlend WPF editors library: a text box that edits a decimal Value kept
// between Minimum and Maximum, and raises ValueChanged whenever Value changes.
using System;
using System.Globalization;
using System.Windows;

namespace VIBlend.WPF.Controls
{
    public class NumberEditor : TextValueEditor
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

        private protected override void SetValueFromText(string text)
        {
            decimal parsed;
            if (decimal.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out parsed))
            {
                Value = parsed;
            }
        }

        private protected override string FormatValue()
        {
            return Value.ToString("G29", CultureInfo.CurrentCulture);
        }

        private protected override void RaiseValueChanged()
        {
            ValueChanged?.Invoke(this, new ValueChangedEditorEventArgs());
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
    }
}
