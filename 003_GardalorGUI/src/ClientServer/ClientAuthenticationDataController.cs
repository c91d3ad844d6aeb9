using System;
using Gardalor.Config;

namespace Gardalor.ClientServer
{
    public static class ClientAuthenticationDataController
    {
        private static readonly object Locker = new object();

        public static Guid ConfigId { get; private set; }

        public static Guid ServerId { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Initialize(CommonConfig config, Guid serverId)
        {
            lock (Locker)
            {
                ConfigId = config?.Id ?? Guid.Empty;
                ServerId = serverId;
            }
        }

        public static void Initialize()
        {
            lock (Locker)
            {
                IsInitialized = true;
            }
        }
    }
}
