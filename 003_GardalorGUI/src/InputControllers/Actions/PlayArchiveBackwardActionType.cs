namespace Gardalor.InputControllers.Actions
{
    public class PlayArchiveBackwardActionType : ActionTypeBase
    {
    }
}
