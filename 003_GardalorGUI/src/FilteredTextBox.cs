/*
 * Filters typed characters by the Type setting before they reach the text box; rejected input is
 * marked handled so it is never inserted. Digits mode also bounds the number the text would
 * become, Number mode allows digits plus comma and period, and Any lets everything through.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gardalor.GUI
{
  public enum FilteredTextBoxType
  {
    Any,
    Digits,
    Punctuation,
    Symbol,
    Letters,
    Number
  }

  public class FilteredTextBox : TextBox
  {
    public static readonly DependencyProperty TypeProperty;

    /// <summary>
    /// A value of -1, the default, means no bound.
    /// </summary>
    public static readonly DependencyProperty MaximumDigitProperty;
    public static readonly DependencyProperty MinimumDigitProperty;

    static FilteredTextBox()
    {
      TypeProperty =
        DependencyProperty.Register("Type", typeof (FilteredTextBoxType), typeof (FilteredTextBox),
                                    new FrameworkPropertyMetadata(FilteredTextBoxType.Any));

      MaximumDigitProperty =
        DependencyProperty.Register("MaximumDigit", typeof (int), typeof (FilteredTextBox),
                                    new FrameworkPropertyMetadata(-1));

      MinimumDigitProperty =
        DependencyProperty.Register("MinimumDigit", typeof (int), typeof (FilteredTextBox),
                                    new FrameworkPropertyMetadata(-1));

      // Makes the control use a default style keyed on FilteredTextBox instead of TextBox.
      DefaultStyleKeyProperty.OverrideMetadata(typeof (FilteredTextBox),
                                               new FrameworkPropertyMetadata(typeof (FilteredTextBox)));
    }

    public FilteredTextBox()
    {
    }

    public FilteredTextBoxType Type
    {
      get { return (FilteredTextBoxType) GetValue(TypeProperty); }
      set { SetValue(TypeProperty, value); }
    }

    public int MaximumDigit
    {
      get { return (int) GetValue(MaximumDigitProperty); }
      set { SetValue(MaximumDigitProperty, value); }
    }

    public int MinimumDigit
    {
      get { return (int) GetValue(MinimumDigitProperty); }
      set { SetValue(MinimumDigitProperty, value); }
    }

    protected override void OnPreviewTextInput(TextCompositionEventArgs e)
    {
      base.OnPreviewTextInput(e);

      char keyChar = System.Convert.ToChar(e.Text);

      FilteredTextBoxType type = Type;
      switch (type)
      {
        case FilteredTextBoxType.Digits:
          if (!char.IsDigit(keyChar))
            e.Handled = true;
          int result;
          // The typed text is appended to the end whatever the caret position. If the result
          // doesn't parse as int, for example when it overflows, the bounds below are skipped.
          bool parsed = int.TryParse(Text + e.Text, out result);
          if ((MinimumDigit > -1) & parsed)
          {
            // This also applies to partial input: with MinimumDigit 10, typing 5 into an empty box
            // is rejected.
            if (result < MinimumDigit)
              e.Handled = true;
          }

          if ((MaximumDigit > -1) & parsed)
          {
            // Example: with text "12" and MaximumDigit 100, typing 3 gives 123, which is rejected.
            if (result > MaximumDigit)
              e.Handled = true;
          }
          break;
        case FilteredTextBoxType.Letters:
          if (!char.IsLetter(keyChar))
            e.Handled = true;
          break;
        case FilteredTextBoxType.Punctuation:
          if (!char.IsPunctuation(keyChar))
            e.Handled = true;
          break;
        case FilteredTextBoxType.Symbol:
          if (!char.IsSymbol(keyChar))
            e.Handled = true;
          break;
        case FilteredTextBoxType.Number:
          if (!char.IsDigit(keyChar) && keyChar != ',' && keyChar != '.')
            e.Handled = true;
          break;
      }
    }
  }
}
