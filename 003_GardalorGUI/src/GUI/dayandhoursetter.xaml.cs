/*
 * Edits a single double, Current, as whole days plus a fraction of a day, shown through two number
 * editors named Days and Hours. When Current changes, its change callback splits the value into
 * the two editors. When the user edits either editor, the handlers clamp it to its range and
 * rebuild Current as days plus hours/24. The _initialized flag is raised while code writes to the
 * editors, so the ValueChanged events those writes cause are not fed back into Current. When
 * keyboard focus leaves the control as a whole, a bubbling UserControlLostFocus event is raised.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GUI {
    /// <summary>
    ///     Interaction logic for DayAndHourSetter.xaml
    /// </summary>
    public partial class DayAndHourSetter : UserControl {
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min", typeof(double), typeof(DayAndHourSetter),
                new FrameworkPropertyMetadata(-1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max", typeof(double), typeof(DayAndHourSetter),
                new FrameworkPropertyMetadata(-1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The default of -1 acts as an unset value: the change callback ignores any negative
        /// Current, so the editors keep whatever they show.
        /// </summary>
        public static readonly DependencyProperty CurrentProperty =
            DependencyProperty.Register("Current", typeof(double), typeof(DayAndHourSetter),
                new FrameworkPropertyMetadata(-1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnIsActivePropertyChanged));

        public static readonly RoutedEvent UserControlLostFocusEvent = EventManager.RegisterRoutedEvent(
            "UserControlLostFocus", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DayAndHourSetter));

        private const double HoursInDay = 24.0;
        /// <summary>
        /// Fractions of a day below this count as zero hours, absorbing floating-point residue left
        /// after subtracting the whole days.
        /// </summary>
        private const double Tolerance = 0.001;

        /// <summary>
        /// True while this class itself writes to the editors; both editor handlers return early
        /// while it is set.
        /// </summary>
        private bool _initialized;

        public double Min {
            get {
                return (double)GetValue(MinProperty);
            }
            set {
                SetValue(MinProperty, value);
            }
        }

        public double Max {
            get {
                return (double)GetValue(MaxProperty);
            }
            set {
                SetValue(MaxProperty, value);
            }
        }

        public double Current {
            get {
                return (double)GetValue(CurrentProperty);
            }
            set {
                SetValue(CurrentProperty, value);
            }
        }

        public event RoutedEventHandler UserControlLostFocus {
            add {
                AddHandler(UserControlLostFocusEvent, value);
            }
            remove {
                RemoveHandler(UserControlLostFocusEvent, value);
            }
        }

        public DayAndHourSetter() {
            InitializeComponent();
            IsKeyboardFocusWithinChanged += OnIsKeyboardFocusWithinChanged;
        }

        private static void OnIsActivePropertyChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs) {
            DayAndHourSetter dayAndHourSetter = (DayAndHourSetter)dependencyObject;
            double time = (double)eventArgs.NewValue;

            if (time < 0) {
                return;
            }

            // The flag is set before the editors are touched, so their ValueChanged handler does
            // not rebuild Current from a half-updated pair (new Days, old Hours).
            dayAndHourSetter._initialized = true;
            dayAndHourSetter.Current = time;
            // Casting to int truncates, which for a non-negative time gives the whole days; e.g.
            // 2.5 gives Days 2 and Hours 0.5 × 24 = 12.
            dayAndHourSetter.Days.Value = (int)time;
            dayAndHourSetter.Hours.Value = GetHours(time, dayAndHourSetter.Days.Value);
            dayAndHourSetter._initialized = false;
        }

        private static decimal GetHours(double compositeValue, decimal days) {
            // The remainder is the fraction of a day, e.g. 1.25 − 1 = 0.25, which times 24 gives 6
            // hours.
            double hours = compositeValue - (int)days;
            if (Math.Abs(hours) < Tolerance) {
                return 0;
            }

            return (decimal)(hours * HoursInDay);
        }

        private void DayAndHourSetter_OnPreviewKeyDown(object sender, KeyEventArgs e) {
            // Marks the main-keyboard minus key as handled so it never reaches the editors.
            if (e.Key == Key.OemMinus) {
                e.Handled = true;
            }
        }

        private void InputBase_OnValueChanged(object sender, VIBlend.WPF.Controls.ValueChangedEditorEventArgs args) {
            if (!(sender is VIBlend.WPF.Controls.NumberEditor) || _initialized) {
                return;
            }

            VIBlend.WPF.Controls.NumberEditor editable = (VIBlend.WPF.Controls.NumberEditor)sender;
            // Out-of-range values are pushed back to the editor's own limits; the flag keeps this
            // write from re-entering the handler.
            if (editable.Value > editable.Maximum) {
                _initialized = true;
                editable.Value = editable.Maximum;
                _initialized = false;
            }
            else if (editable.Value < editable.Minimum) {
                _initialized = true;
                editable.Value = editable.Minimum;
                _initialized = false;
            }

            double days = (double)Days.Value;
            double hours = (double)Hours.Value / HoursInDay;

            // E.g. Days 3 and Hours 18 give 3 + 18/24 = 3.75.
            double composite = days + hours;
            Current = composite;
        }

        /// <summary>
        /// Rebuilds Current the same way as the value-changed handler, so the editors' values are
        /// committed when one loses focus; unlike that handler it does not clamp.
        /// </summary>
        private void InputBase_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            if (!(sender is VIBlend.WPF.Controls.NumberEditor) || _initialized) {
                return;
            }

            double days = (double)Days.Value;
            double hours = (double)Hours.Value / HoursInDay;

            double composite = days + hours;
            Current = composite;
        }

        private void OnIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e) {
            bool oldValue = (bool)e.OldValue;
            bool newValue = (bool)e.NewValue;

            // Only the true-to-false change fires the event, i.e. focus leaving the whole control;
            // moving between Days and Hours keeps IsKeyboardFocusWithin true.
            if (oldValue && !newValue) {
                RaiseEvent(new RoutedEventArgs(UserControlLostFocusEvent, this));
            }
        }
    }
}
