namespace Gardalor.Action_
{
    public enum ActionTarget
    {
    }
}
