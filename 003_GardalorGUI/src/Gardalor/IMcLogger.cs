namespace Gardalor
{
    public interface IMcLogger
    {
        void LogInfo(string message);

        void LogError(string message);
    }
}
