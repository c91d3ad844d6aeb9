/*
 * Shows a yes/no or yes-only dialog that counts down once per second and, at zero, acts as if the
 * default button were pressed. The constructor picks the default button, puts the remaining
 * seconds in its caption and builds a disabled DispatcherTimer, which starts only when the window
 * becomes visible. Both buttons and the closing handler stop the timer. DialogResult is set only
 * while the dispatcher is modal, so the dialog also works when shown with Show rather than
 * ShowDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Localization;

namespace Gardalor.GUI
{
    /// <summary>
    /// Логика взаимодействия для AutoCloseDialog.xaml
    /// </summary>
    public partial class AutoCloseDialog : Window
    {
        /// <summary>
        /// Ticks once per second on the application dispatcher; it is created disabled and started
        /// from the visibility handler.
        /// </summary>
        private DispatcherTimer closeTimer;
        /// <summary>
        /// Seconds left, decremented on each tick and shown in the default button's caption.
        /// </summary>
        private int timeOut;
        private string yesCaption;
        private string noCaption;
        private bool isYesDefault;
        private bool isOnlyYesButton;

        public AutoCloseDialog(string title, UIElement windowContent, Icon icon, int timeOutSec, bool isOnlyYesButton, string yesCaption, string noCaption, bool isYesDefault)
        {
            InitializeComponent();
            this.isOnlyYesButton = isOnlyYesButton;
            this.yesCaption = yesCaption;
            this.noCaption = noCaption;
            this.isYesDefault = isYesDefault;

            Title = title;
            CcContent.Content = windowContent;
            timeOut = timeOutSec;

            string yesFormat = "{0}";
            string noFormat = "{0}";
            // Yes is the default when asked for or when it is the only button; only the default
            // button's caption shows the countdown, e.g. timeOutSec 10 and caption "OK" give "OK
            // (10)".
            if (isYesDefault | isOnlyYesButton)
            {
                yesFormat = "{0} ({1})";
                ButtonYes.IsDefault = true;
            }
            else
            {
                noFormat = "{0} ({1})";
                ButtonNo.IsDefault = true;
            }

            if (isOnlyYesButton)
            {
                ButtonNo.Visibility = Visibility.Collapsed;
            }

            ButtonYes.Content = string.Format(yesFormat, yesCaption, timeOut);
            ButtonNo.Content = string.Format(noFormat, noCaption, timeOut);

            if (icon != null)
            {
                // Converts the Win32 icon handle into a WPF bitmap source at the icon's own size.
                IconImage.Source = Imaging.CreateBitmapSourceFromHIcon(
                    icon.Handle,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }

            closeTimer = new DispatcherTimer(TimeSpan.FromSeconds(1), SDKCommon.DefaultPluginDispatcherPriority,
                   (s, a) =>
                   {
                       timeOut--;
                       // With timeOutSec at 0 or below, the first tick already answers, one second
                       // after the window is shown.
                       if (timeOut <= 0)
                       {
                           var timer = s as DispatcherTimer;
                           timer.Stop();
                           // Same test as in the constructor, so the automatic answer is always
                           // the button that shows the countdown.
                           if (isYesDefault | isOnlyYesButton)
                           {
                               bYEs_Click(this, new RoutedEventArgs());
                           }
                           else
                           {
                               bNo_Click(this, new RoutedEventArgs());
                           }
                           return;
                       }
                       ButtonYes.Content = string.Format(yesFormat, yesCaption, timeOut);
                       ButtonNo.Content = string.Format(noFormat, noCaption, timeOut);
                   }, Application.Current.Dispatcher);
            closeTimer.IsEnabled = false;
        }

        private void bYEs_Click(object sender, RoutedEventArgs e)
        {
            if (closeTimer != null) closeTimer.Stop();
            // WPF throws InvalidOperationException when DialogResult is set on a window that was
            // not opened with ShowDialog, hence the modal check.
            if (ComponentDispatcher.IsThreadModal) DialogResult = true;
            Close();
        }

        private void bNo_Click(object sender, RoutedEventArgs e)
        {
            if (closeTimer != null) closeTimer.Stop();
            if (ComponentDispatcher.IsThreadModal) DialogResult = false;
            Close();
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to visible is handled; hiding the window leaves the timer running.
            if ((bool)e.NewValue)
            {
                closeTimer.Start();
            }
        }

        private void AutoCloseDialog_OnClosing(object sender, CancelEventArgs e)
        {
            if (closeTimer != null) closeTimer.Stop();
            // Closing from the title bar or with Alt+F4 leaves DialogResult null; it then becomes
            // true for a yes-only dialog and false otherwise.
            if (ComponentDispatcher.IsThreadModal && DialogResult == null)
            {
                DialogResult = isOnlyYesButton;
            }
        }
    }
}
