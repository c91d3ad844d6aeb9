namespace Gardalor.GUI
{
    public enum TreeItemType
    {
        SecObject,
        Device
    }
}
