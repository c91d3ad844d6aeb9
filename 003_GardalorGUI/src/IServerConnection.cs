namespace Gardalor.GUI
{
    /// <summary>
    /// Подключение к серверу.
    /// </summary>
    public interface IServerConnection
    {
        IServerProperty GetServerProperty();
    }
}
