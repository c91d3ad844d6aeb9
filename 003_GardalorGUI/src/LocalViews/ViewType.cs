namespace Gardalor.GUI.LocalViews
{
    public enum ViewType
    {
        Client,
        Server
    }
}
