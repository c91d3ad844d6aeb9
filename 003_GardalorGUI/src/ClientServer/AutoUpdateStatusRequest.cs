namespace Gardalor.ClientServer
{
    public class AutoUpdateStatusRequest : ServerRequest
    {
        public AutoUpdateStatusRequest(ServerUrls serverUrls, global::IGardalorClientServerCredentials credentials, bool is64BitProcess)
            : base(serverUrls)
        {
            Credentials = credentials;
            Is64BitProcess = is64BitProcess;
        }

        public global::IGardalorClientServerCredentials Credentials { get; }

        public bool Is64BitProcess { get; }
    }
}
