// Stand-in for the video-surveillance server and its client library: placeholder with the agreed
// public surface only, so that the start compiles until the full stand-in is merged.
using System;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Config;

namespace Server
{
    public class ServerStandIn
    {
        public ServerStandIn(string configurationFilePath, UserAuthenticationService userAuthenticationService)
        {
            throw new NotImplementedException();
        }

        public ServerConfiguration Configuration => throw new NotImplementedException();

        public ICommonConfigController ConfigController => throw new NotImplementedException();

        public IClientLibServicesFabric ClientLibServicesFabric => throw new NotImplementedException();

        public IPlanImagesProvider PlanImagesProvider => throw new NotImplementedException();

        public IPlatformServicesProvider PlatformServicesProvider => throw new NotImplementedException();

        public IUserAuthenticationController UserAuthenticationController => throw new NotImplementedException();

        public IClientSystemInfoController ClientSystemInfoController => throw new NotImplementedException();
    }
}
