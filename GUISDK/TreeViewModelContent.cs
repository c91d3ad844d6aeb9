namespace GUISDK
{
    public class TreeViewModelContent
    {
    }
}
