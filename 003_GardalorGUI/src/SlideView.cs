/*
 * Window that brings itself to the foreground through GUIcommon once its content has rendered.
 */
using System;
using System.Windows;

namespace Gardalor.GUI
{
	public partial class SlideView : Window
	{
        public SlideView()
        {
            this.InitializeComponent();
        }

        private void SlideView_OnContentRendered(object sender, EventArgs e)
        {
            GUIcommon.BringWindowToForeground((SlideView)sender);
        }
    }
}
