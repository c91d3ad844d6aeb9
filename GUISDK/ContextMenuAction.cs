namespace GUISDK
{
    public enum ContextMenuAction
    {
    }
}
