using System;
using Gardalor.Config;

namespace Gardalor.ClientServer
{
    public static class ClientSessionInfo
    {
        private static readonly object Locker = new object();

        public static Guid ConfigId { get; private set; }

        public static string ConfigName { get; private set; }

        public static void Initialize(CommonConfig commonConfig)
        {
            if (commonConfig == null)
                throw new ArgumentNullException(nameof(commonConfig));

            lock (Locker)
            {
                ConfigId = commonConfig.Id;
                ConfigName = commonConfig.Name;
            }
        }
    }
}
