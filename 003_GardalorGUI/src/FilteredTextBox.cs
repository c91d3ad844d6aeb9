/*
 * Filters typed characters by the Type setting before they reach the text box; rejected input is
 * marked handled so it is never inserted. Digits mode also bounds the number the text would
 * become, Number mode allows digits plus comma and period, and Any lets everything through.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gardalor.GUI
{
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

      string typed = e.Text ?? string.Empty;

      FilteredTextBoxType type = Type;
      switch (type)
      {
        case FilteredTextBoxType.Digits:
          if (!AllMatch(typed, char.IsDigit))
            e.Handled = true;
          int result;
          // The typed text replaces the selection at the caret position. If the result
          // doesn't parse as int, for example when it overflows, the bounds below are skipped.
          bool parsed = int.TryParse(Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, typed), out result);
          if ((MinimumDigit > -1) & parsed)
          {
            // Partial input is only rejected when no further digit could bring it within bounds:
            // with MinimumDigit 10, typing 5 into an empty box is allowed.
            if (result < MinimumDigit && MaximumDigit > -1 && (long) result * 10 > MaximumDigit)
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
          if (!AllMatch(typed, char.IsLetter))
            e.Handled = true;
          break;
        case FilteredTextBoxType.Punctuation:
          if (!AllMatch(typed, char.IsPunctuation))
            e.Handled = true;
          break;
        case FilteredTextBoxType.Symbol:
          if (!AllMatch(typed, char.IsSymbol))
            e.Handled = true;
          break;
        case FilteredTextBoxType.Number:
          if (!AllMatch(typed, c => char.IsDigit(c) || c == ',' || c == '.'))
            e.Handled = true;
          break;
      }
    }

    private static bool AllMatch(string text, Func<char, bool> test)
    {
      foreach (char c in text)
        if (!test(c))
          return false;
      return true;
    }
  }
}
