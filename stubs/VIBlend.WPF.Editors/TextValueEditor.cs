// Stand-in for the VIBlend WPF editors library: the base of the text boxes that edit a Value,
// taking it from the text as it is typed and showing it again on Enter, on losing the keyboard
// focus and whenever it is changed from outside.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VIBlend.WPF.Controls
{
    public abstract class TextValueEditor : TextBox
    {
        private bool _isUpdatingFromText;
        private bool _isUpdatingText;

        private protected TextValueEditor()
        {
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_isUpdatingText)
            {
                return;
            }

            _isUpdatingFromText = true;
            try
            {
                SetValueFromText(Text);
            }
            finally
            {
                _isUpdatingFromText = false;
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

        // The changed callback of the derived type's Value property.
        private protected static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextValueEditor editor = (TextValueEditor)d;
            if (!editor._isUpdatingFromText)
            {
                editor.UpdateText();
            }

            editor.RaiseValueChanged();
        }

        // Sets Value from the text when the text parses, else leaves it.
        private protected abstract void SetValueFromText(string text);

        private protected abstract string FormatValue();

        private protected abstract void RaiseValueChanged();

        private protected void UpdateText()
        {
            string text = FormatValue();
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
