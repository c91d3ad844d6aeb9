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
            ServerId = serverId;
        }

        public List<string> Urls { get; }

        public Guid ServerId { get; }

        public override string ToString()
        {
            return string.Join(";", Urls);
        }
    }
}
