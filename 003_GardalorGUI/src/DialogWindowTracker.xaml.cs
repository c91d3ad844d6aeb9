/*
 * A modal question window whose message area callers can extend or replace with their own content.
 * Its three buttons record Yes, No or Cancel and then close the window. DialogState separates No
 * from Cancel, which DialogResult alone cannot do, and it stays Cancel when the window is closed
 * without a button.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI
{
    /// <summary>
    /// Pop-up window, which shows question and awaiting Yes or No
    /// </summary>
    public partial class DialogWindowTracker
    {
        public enum State
        {
            Yes,
            No,
            Cancel
        }

        /// <summary>
        /// Видимость No-кнопки
        /// </summary>
        public bool IsNoButtonVisible
        {
            get { return this.bNo.Visibility == Visibility.Visible; }
            set { this.bNo.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Видимость Cancel-кнопки
        /// </summary>
        public bool IsCancelButtonVisible
        {
            get { return this.bCancel.Visibility == Visibility.Visible; }
            set { this.bCancel.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Starts as Cancel, so closing the window any way other than a button reads as a cancel.
        /// </summary>
        private State _state = State.Cancel;

        public DialogWindowTracker()
        {
            InitializeComponent();
        }

        public DialogWindowTracker(string title, UIElement windowContent)
            : this()
        {
            Title = title;
            // Inserting at index 0 places the caller's content above the built-in lMessage text
            // block.
            if (windowContent != null)
                sp.Children.Insert(0, windowContent);
        }

        protected override void OnActivated(System.EventArgs e)
        {
            base.OnActivated(e);
        }

        public void ClearChildren()
        {
            // Also removes lMessage, which leaves the message panel empty.
            sp.Children.Clear();
        }

        public State DialogState
        {
            get { return _state; }
        }

        private void BSelectClick(object sender, RoutedEventArgs e)
        {
            // DialogResult can only be set on a window shown with ShowDialog, and ShowDialog then
            // returns true.
            DialogResult = true;
            _state = State.Yes;
            Close();
        }

        private void bNo_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            _state = State.No;
            Close();
        }

        private void BCancelClick(object sender, RoutedEventArgs e)
        {
            // Cancel passes no result back through DialogResult, so the caller reads DialogState
            // to see that Cancel was pressed.
            DialogResult = null;
            _state = State.Cancel;
            Close();
        }

    }
}
