namespace Gardalor.GUI
{
    public interface IAppTerminator
    {
        bool TryTerminateApp(int exitCode, string reason);

        bool TryTerminateApp(string reason);
    }
}
