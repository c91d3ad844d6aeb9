/*
 * Carries an advanced color dialog's result together with the brush chosen in it.
 */
using System;
using System.Windows.Media;


namespace Gardalor.GUI.ColorPicker
{
    public class DialogEventArgs : EventArgs
    {
        public DialogResult DialogResult
        {
            get;
            set;
        }

        public SolidColorBrush SelectedColor
        {
            get;
            set;
        }
    }
}
