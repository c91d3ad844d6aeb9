namespace Gardalor.InputControllers.Actions
{
    public abstract class ActionTypeBase
    {
    }
}
