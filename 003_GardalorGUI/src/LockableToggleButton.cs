/*
 * A WPF toggle button whose checked state can be frozen: while the LockToggle dependency property
 * is true, a click leaves IsChecked unchanged.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Gardalor.GUI
{
    public class LockableToggleButton : ToggleButton
    {
        /// <summary>
        /// Skipping base.OnToggle means IsChecked is not changed, so Checked and Unchecked are not
        /// raised for that click.
        /// </summary>
        protected override void OnToggle()
        {
            if (!LockToggle)
            {
                base.OnToggle();
            }
        }

        public static readonly DependencyProperty LockToggleProperty =
            DependencyProperty.Register("LockToggle", typeof(bool), typeof(LockableToggleButton), new UIPropertyMetadata(false));

        public bool LockToggle
        {
            get { return (bool)GetValue(LockToggleProperty); }
            set { SetValue(LockToggleProperty, value); }
        }
    }
}
