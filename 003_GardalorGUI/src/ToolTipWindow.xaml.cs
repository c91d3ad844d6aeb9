/*
 * Small popup that shows a header and up to two lines of text. It closes when it loses focus or
 * when its button is clicked, and on load moves itself back inside the work area. The _closed flag
 * is shared by these close paths so that a popup already closing is not closed a second time.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Gardalor.Common;
using Brushes = System.Drawing.Brushes;

namespace Gardalor.GUI
{
    /// <summary>
    /// Логика взаимодействия для ToolTipWindow.xaml
    /// </summary>
    public partial class ToolTipWindow : Window
    {
        /// <summary>
        /// Set once a close is under way and not cancelled; OnDeactivated checks it because closing
        /// an active window also deactivates it.
        /// </summary>
        private bool _closed;

        public ToolTipWindow()
        {
            InitializeComponent();
        }

        public string ToolTipHeader
        {
            get { return header.Text; }
            set { header.Text = value; }
        }

        public string ToolTipText
        {
            get { return toolTipText.Text; }
            set { toolTipText.Text = value; }
        }

        public string ToolTipText2
        {
            get { return toolTipText2.Text; }
            set { toolTipText2.Text = value; }
        }

        /// <summary>
        /// Losing focus closes the popup unless it is already closing, avoiding
        /// a second Close call.
        /// </summary>
        protected override void OnDeactivated(EventArgs e)
        {
            base.OnDeactivated(e);
            if (!_closed)
            {
                Close();
            }
        }

        /// <summary>
        /// Marks the popup closed only when no handler cancelled the close, so after a cancelled
        /// close, deactivation can still close it.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
            {
                _closed = true;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before Close so the deactivation raised while closing does not call
            // Close again.
            _closed = true;
            Close();
        }

        /// <summary>
        /// Pulls the window left or up so it ends 10 pixels inside the work area, then clamps left
        /// and top at 0; a width of 300 at left 1800 on a 1920-wide work area gives left 1610. An
        /// unset Width or Height is NaN, and NaN &gt; 0 is false, so that axis is not moved.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Width > 0)
                {
                    if (Width + Left > SystemParameters.WorkArea.Width)
                    {
                        Left = SystemParameters.WorkArea.Width - Width - 10;
                    }
                }
                if (Height > 0)
                {
                    if (Height + Top > SystemParameters.WorkArea.Height)
                    {
                        Top = SystemParameters.WorkArea.Height - Height - 10;
                    }
                }
                if (Left < 0)
                    Left = 0;
                if (Top < 0)
                    Top = 0;
                // Empty text blocks are collapsed so they take no space in the layout.
                if (string.IsNullOrEmpty(toolTipText2.Text))
                {
                    toolTipText2.Visibility = Visibility.Collapsed;
                }
                else if (toolTipText2.Visibility != Visibility.Visible)
                {
                    toolTipText2.Visibility = Visibility.Visible;
                }
                if (string.IsNullOrEmpty(toolTipText.Text))
                {
                    toolTipText.Visibility = Visibility.Collapsed;
                }
                else if (toolTipText.Visibility != Visibility.Visible)
                {
                    toolTipText.Visibility = Visibility.Visible;
                }
            }
            catch(Exception ex)
            {
                // Errors are logged and swallowed so a failed placement does not stop the popup
                // from loading.
                Logger.LogError(ex, "fdvmfdlfdkmvfdf");
            }
        }
    }
}
