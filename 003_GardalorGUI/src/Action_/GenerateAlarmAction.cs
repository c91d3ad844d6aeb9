namespace Gardalor.Action_
{
    public class GenerateAlarmAction : IAction
    {
    }
}
