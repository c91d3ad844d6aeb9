namespace Gardalor.InputControllers.Actions
{
    public class PlayArchiveForwardActionType : ActionTypeBase
    {
    }
}
