namespace Gardalor.Action_
{
    public delegate void ExecuteCommandDelegate(object command);
}
