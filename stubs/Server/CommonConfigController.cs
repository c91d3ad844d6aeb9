// Stand-in for the server's client library: holds the configuration the client received and
// serves it to the client's readers.
using System;
using Gardalor.Config;

namespace Server
{
    internal class CommonConfigController : ICommonConfigController
    {
        private readonly object _locker = new object();
        private CommonConfig _commonConfig;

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

        /// <summary>
        /// The stand-in takes no configuration changes from the client, so there is no changed state to drop.
        /// </summary>
        public void ResetChangedConfigState()
        {
        }
    }
}
