namespace Gardalor.Action_
{
    public interface IAction
    {
    }
}
