// Stand-in for the server's client library: records the systems the client connected to.
using System;
using Gardalor;
using Gardalor.Config;

namespace Server
{
    internal class ClientSystemInfoController : IClientSystemInfoController
    {
        public void AddSystemInfo(string systemName, CommonConfig commonConfig)
        {
            if (commonConfig == null)
                throw new ArgumentNullException(nameof(commonConfig));

            Logger.Get("Server").LogInfo($"Connected to the system {systemName} ({commonConfig.Id}).");
        }
    }
}
