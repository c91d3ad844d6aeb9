namespace Gardalor.GUI
{
    public interface IArchivePlayPanel
    {
        void CollapsePlayPanel();

        void ShowPlayPanel();
    }
}
