namespace Gardalor.GUI
{
    public enum MenuActionBehavior
    {
        OpenExportWindow
    }
}
