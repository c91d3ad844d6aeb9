namespace Gardalor.GUI
{
    public enum MenuActionGroup
    {
        Archive
    }
}
