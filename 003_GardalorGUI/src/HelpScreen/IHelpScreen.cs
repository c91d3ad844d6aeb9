namespace Gardalor.GUI.HelpScreen
{
    public interface IHelpScreen
    {
        void AddToolTip(HelpToolTip toolTip);

        void ShowScreen();

        void HideScreen();

        void HideAndRemoveAllToolTips();
    }
}
