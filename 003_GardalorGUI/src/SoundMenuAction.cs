/*
 * A MenuAction subclass that adds nothing of its own; both constructors forward their arguments
 * unchanged to the matching MenuAction constructors.
 */
using System.Windows;
using System.Windows.Controls;
using GUISDK.Themes;
using static Localization.Strings;

namespace Gardalor.GUI
{
    class SoundMenuAction : MenuAction
    {
        public SoundMenuAction()
            : base()
        {
        }


        public SoundMenuAction(int groupIndex, int itemIndex = 0, IMenuActionBehavior behavior = null)
            : base(groupIndex, itemIndex, behavior)
        {
        }
    }
}
