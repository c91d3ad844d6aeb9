namespace Gardalor.Action_
{
    public class EnableRecAction : IAction
    {
        public int TimeInterval { get; set; } = -1;
    }
}
