using System.Collections.Generic;

namespace Gardalor.GUI.HelpScreen
{
    internal class HelpScreen : IHelpScreen
    {
        private readonly List<HelpToolTip> _toolTips = new List<HelpToolTip>();

        public void AddToolTip(HelpToolTip toolTip)
        {
            if (toolTip != null && !_toolTips.Contains(toolTip))
                _toolTips.Add(toolTip);
        }

        public void ShowScreen()
        {
            foreach (var toolTip in _toolTips)
                toolTip.Show();
        }

        public void HideScreen()
        {
            foreach (var toolTip in _toolTips)
                toolTip.Hide();
        }

        public void HideAndRemoveAllToolTips()
        {
            HideScreen();
            _toolTips.Clear();
        }
    }
}
