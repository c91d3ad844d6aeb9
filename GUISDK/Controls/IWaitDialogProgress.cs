namespace GUISDK.Controls
{
    public interface IWaitDialogProgress
    {
    }
}
