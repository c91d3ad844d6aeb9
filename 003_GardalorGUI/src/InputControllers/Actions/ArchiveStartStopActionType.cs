namespace Gardalor.InputControllers.Actions
{
    public class ArchiveStartStopActionType : ActionTypeBase
    {
    }
}
