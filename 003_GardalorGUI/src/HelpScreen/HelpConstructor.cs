using System;
using System.Windows;

namespace Gardalor.GUI.HelpScreen
{
    public class HelpConstructor
    {
        public IHelpScreen CreateHelpScreen()
        {
            return new HelpScreen();
        }

        public HelpToolTip CreateHelpToolTip(FrameworkElement target, string text, HelpToolTipType type, params UIElement[] images)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));

            return new HelpToolTip(target, text, type, images);
        }
    }
}
