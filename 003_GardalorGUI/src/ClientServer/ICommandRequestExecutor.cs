namespace Gardalor.ClientServer
{
    public interface ICommandRequestExecutor
    {
        object Execute(CommandRequest request);
    }
}
