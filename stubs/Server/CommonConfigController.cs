// Stand-in for the server's client library: holds the configuration the client received and
// serves it to the client's readers, and tells the client once when that configuration has been
// changed so that the client must reload.
using System;
using Gardalor.Config;

namespace Server
{
    internal class CommonConfigController : ICommonConfigController
    {
        private readonly object _locker = new object();
        private CommonConfig _commonConfig;
        private bool _configChangedCritical;

        public event Action ConfigChangedCritical;

        public bool ConfigExists
        {
            get
            {
                lock (_locker)
                {
                    return _commonConfig != null;
                }
            }
        }

        public CommonConfig GetCommonConfig()
        {
            lock (_locker)
            {
                return _commonConfig;
            }
        }

        public void SetCommonConfig(CommonConfig commonConfig)
        {
            if (commonConfig == null)
                throw new ArgumentNullException(nameof(commonConfig));

            lock (_locker)
            {
                _commonConfig = commonConfig;
            }
        }

        public void ResetChangedConfigState()
        {
            lock (_locker)
            {
                _configChangedCritical = false;
            }
        }

        public void OnConfigChangedCritical()
        {
            lock (_locker)
            {
                if (_configChangedCritical)
                    return;
                _configChangedCritical = true;
            }

            ConfigChangedCritical?.Invoke();
        }
    }
}
