using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.ClientServer
{
    [Serializable]
    [GardalorSerializable]
    public class ServerUrls
    {
        public ServerUrls(string urls)
            : this(urls, Guid.Empty)
        {
        }

        public ServerUrls(string urls, Guid serverId)
        {
            Urls = (urls ?? string.Empty)
                .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(url => url.Trim())
                .ToList();
            DestinationServerId = serverId;
        }

        public ServerUrls(string localUrl, string externalUrl)
            : this(localUrl)
        {
            ExternalUrl = externalUrl;
        }

        public List<string> Urls { get; }

        public Guid DestinationServerId { get; }

        public string LocalUrl => Urls.FirstOrDefault();

        public string ExternalUrl { get; }

        public override string ToString()
        {
            return string.Join(";", Urls);
        }
    }
}
