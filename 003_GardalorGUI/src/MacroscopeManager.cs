using GUISDK;

namespace Gardalor.GUI
{
    /// <summary>
    /// Текущее подключение клиента к серверу (его регистрирует запуск программы).
    /// </summary>
    internal static class MacroscopeManager
    {
        public static IServerConnection GetCurrentConnection()
        {
            return ServiceLocator.GetInstance().GetService<IServerConnection>();
        }
    }
}
