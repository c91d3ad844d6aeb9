using System.Windows;
using Gardalor;
using Gardalor.GUI;

namespace GardalorClient
{
    public class AppTerminator : IAppTerminator
    {
        private readonly Application _application;
        private readonly object _locker = new object();
        private bool _terminating;

        public AppTerminator(Application application)
        {
            _application = application;
        }

        public bool IsTerminating
        {
            get
            {
                lock (_locker)
                {
                    return _terminating;
                }
            }
        }

        public bool TryTerminateApp(int exitCode, string reason)
        {
            lock (_locker)
            {
                if (_terminating)
                    return false;
                _terminating = true;
            }

            Logger.GetLogger().LogInfo($"Client shutdown ({exitCode}): {reason}");
            _application.Dispatcher.Invoke(() => _application.Shutdown(exitCode));
            return true;
        }

        public bool TryTerminateApp(string reason)
        {
            return TryTerminateApp(0, reason);
        }
    }
}
