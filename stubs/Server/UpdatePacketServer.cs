// Stand-in for the server's update download: answers the client's update requests
// (<server url>/update?level=...&x64=...&type=...) in-process with the update packet the configuration
// names, where it is for the asked level, platform and type, to a user the configuration knows (name
// and password hash as the request's credentials); other requests are refused as not found.
using System;
using System.IO;
using System.Net;
using System.Web;
using Gardalor.ClientServer;
using Localization;

namespace Server
{
    internal class UpdatePacketServer : IWebRequestCreate
    {
        private static ServerConfiguration _configuration;

        public static void Serve(ServerConfiguration configuration)
        {
            _configuration = configuration;
            foreach (var server in configuration.CommonConfig.Servers)
                WebRequest.RegisterPrefix($"http://{server.ServerNetworkInfo.Ip}:{server.ServerNetworkInfo.Port}/update", new UpdatePacketServer());
        }

        public WebRequest Create(Uri uri)
        {
            return new UpdatePacketRequest(uri);
        }

        private class UpdatePacketRequest : WebRequest
        {
            public UpdatePacketRequest(Uri uri)
            {
                RequestUri = uri;
            }

            public override Uri RequestUri { get; }

            public override string Method { get; set; } = "GET";

            public override ICredentials Credentials { get; set; }

            public override WebHeaderCollection Headers { get; set; } = new WebHeaderCollection();

            public override IWebProxy Proxy { get; set; }

            public override int Timeout { get; set; }

            public override bool PreAuthenticate { get; set; }

            public override bool UseDefaultCredentials { get; set; }

            public override WebResponse GetResponse()
            {
                NetworkCredential user = Credentials?.GetCredential(RequestUri, "Basic");
                if (user == null || _configuration.FindUser(user.UserName, user.Password) == null)
                    throw new ServerNotAuthentificatedException(Strings.Common.MsgWrongAuthentificate);
                var asked = HttpUtility.ParseQueryString(RequestUri.Query);
                if (!_configuration.HoldsUpdatePacket(asked["level"], asked["x64"] == "1", asked["type"]))
                    throw new WebException($"The remote server returned an error: (404) Not Found: no update packet at {RequestUri}.", WebExceptionStatus.ProtocolError);
                return new UpdatePacketResponse(RequestUri, File.ReadAllBytes(_configuration.UpdatePacketPath));
            }
        }

        private class UpdatePacketResponse : WebResponse
        {
            private readonly byte[] _packet;

            public UpdatePacketResponse(Uri uri, byte[] packet)
            {
                ResponseUri = uri;
                _packet = packet;
            }

            public override Uri ResponseUri { get; }

            public override long ContentLength
            {
                get => _packet.Length;
                set => throw new NotSupportedException();
            }

            public override string ContentType
            {
                get => "application/zip";
                set => throw new NotSupportedException();
            }

            public override WebHeaderCollection Headers { get; } = new WebHeaderCollection();

            public override Stream GetResponseStream()
            {
                return new MemoryStream(_packet, false);
            }
        }
    }
}
