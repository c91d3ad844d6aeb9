/*
 * A WPF color picker control that keeps the chosen color in the CurrentColor dependency property
 * and announces changes through the CurrentColorSet event. Colors arrive by two routes. The first
 * is SelectColorCommand, whose parameter is parsed as a color string. The second is a modal
 * advanced dialog opened from MoreColorsClicked, which reports back through its DialogResultEvent.
 * Both routes end by assigning CurrentColor through its CLR setter, which is what raises the
 * event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using GUISDK.Controls;

namespace Gardalor.GUI.ColorPicker
{
    /// <summary>
    /// Interaction logic for ColorPickerControlView.xaml
    /// </summary>
    public partial class ColorPickerControlView : UserControl
    {
        /// <summary>
        /// The default is Brushes.Black. Values written straight through SetValue, such as by a
        /// binding, bypass the CLR setter below and so raise no CurrentColorSet.
        /// </summary>
        public static DependencyProperty CurrentColorProperty = 
            DependencyProperty.Register("CurrentColor", typeof(SolidColorBrush), typeof(ColorPickerControlView), new PropertyMetadata(Brushes.Black));

        public SolidColorBrush CurrentColor
        {
            get { return (SolidColorBrush) GetValue(CurrentColorProperty); }
            set
            {
                SetValue(CurrentColorProperty, value);
                // Raised after every assignment through this property, even when the new brush
                // equals the old one.
                OnCurrentColorSet();
            }
        }

        public event EventHandler CurrentColorSet;

        public static RoutedUICommand SelectColorCommand = new RoutedUICommand("SelectColorCommand", "SelectColorCommand", typeof(ColorPickerControlView));

        private Window _advancedPickerWindow;

        public ColorPickerControlView()
        {
            // Set before InitializeComponent so that bindings created while the XAML loads resolve
            // against the control itself.
            DataContext = this;
            InitializeComponent();
            CommandBindings.Add(new CommandBinding(SelectColorCommand, SelectColorCommandExecute));
        }

        private void SelectColorCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter's string form goes through ColorConverter, so names like Red and hex
            // forms like #FF0000 both work. A string it cannot parse throws here.
            CurrentColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(e.Parameter.ToString()));
        }

        private void OnCurrentColorSet()
        {
            var handler = CurrentColorSet;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        
        private void ShowModal(Window advancedColorWindow)
        {
            // The dialog is owned by the nearest ancestor Window, which CenterOwner placement uses
            // to position it.
            var parent = GUIcommon.FindAncestor<Window>(this);
            advancedColorWindow.Owner = parent;
            advancedColorWindow.ShowDialog();
        }

        private void AdvancedPickerPopUpKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                _advancedPickerWindow.Close();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            popup.IsOpen = false;
            // Left unhandled so the click keeps routing after the popup has been closed.
            e.Handled = false;
        }

        private void MoreColorsClicked(object sender, RoutedEventArgs e)
        {
            popup.IsOpen = false;

            var pickDialog = new AdvancedColorPickerDialog()
            {
                Margin = new Thickness(15),
            };
            // Kept in a field because both the Escape key handler and the dialog-result handler
            // close this window.
            _advancedPickerWindow = new McStyledWindow()
            {
                AllowsTransparency = true,
                Content = pickDialog,
                ShowInTaskbar = true,
                Title = Localization.Strings.GUI.ColorPicker.MoreColors,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                SizeToContent = SizeToContent.WidthAndHeight
            };
          
            _advancedPickerWindow.KeyDown += AdvancedPickerPopUpKeyDown;
            pickDialog.DialogResultEvent += AdvancedColorPickerDialogDialogResultEvent;
            // ShowDialog blocks here until the window is closed.
            ShowModal(_advancedPickerWindow);
        }

        private void AdvancedColorPickerDialogDialogResultEvent(object sender, EventArgs e)
        {
            // The window closes before the result is read, for cancel and accept alike. Accepting
            // then assigns CurrentColor, which raises CurrentColorSet.
            _advancedPickerWindow.Close();
            var eventArgs = (DialogEventArgs)e;
            if (eventArgs.DialogResult == DialogResult.Cancel)
            {
                return;
            }

            CurrentColor = eventArgs.SelectedColor;
        }
    }
}
