// Stand-in for the video-surveillance server: the configuration it serves, read from a local XML
// file (servers, channels, users and groups with password hashes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Gardalor.Config;
using Gardalor.Network;

namespace Server
{
    public class ServerConfiguration
    {
        private readonly Dictionary<string, string> _passwordHashes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public CommonConfig CommonConfig { get; }

        public List<User> Users { get; } = new List<User>();

        public ServerConfiguration(string filePath)
        {
            XElement root = XDocument.Load(filePath).Root;
            XElement server = root.Element("Server");
            CommonConfig = new CommonConfig
            {
                Id = (Guid)root.Attribute("id"),
                Name = (string)root.Attribute("name"),
                IP = (string)server.Attribute("ip"),
                SecondaryPort = (int)server.Attribute("port"),
                ProtocolType = (NetworkProtocol)Enum.Parse(typeof(NetworkProtocol), (string)server.Attribute("protocol")),
                ServersCount = root.Elements("Server").Count()
            };

            Dictionary<Guid, UserGroup> groups = root.Element("Groups").Elements("Group").Select(g => new UserGroup
            {
                Id = (Guid)g.Attribute("id"),
                CanExportVideoToAvi = (bool?)g.Attribute("canExportVideoToAvi") ?? false,
                CanUseArchiveExport = (bool?)g.Attribute("canUseArchiveExport") ?? false,
                CanConfigureWorkplace = (bool?)g.Attribute("canConfigureWorkplace") ?? false,
                CanAcceptAlarmWithoutConfirmation = (bool?)g.Attribute("canAcceptAlarmWithoutConfirmation") ?? false
            }).ToDictionary(g => g.Id);

            foreach (XElement u in root.Element("Users").Elements("User"))
            {
                var user = new User
                {
                    Id = (Guid)u.Attribute("id"),
                    Name = (string)u.Attribute("name"),
                    Group = groups[(Guid)u.Attribute("group")]
                };
                Users.Add(user);
                _passwordHashes[user.Name] = (string)u.Attribute("passwordHash");
            }

            foreach (XElement c in root.Element("Channels").Elements("Channel"))
            {
                var channel = new SecChannel
                {
                    Id = (Guid)c.Attribute("id"),
                    ArchiveEnabled = (bool?)c.Attribute("archiveEnabled") ?? false,
                    IsUseDeviceArchive = (bool?)c.Attribute("useDeviceArchive") ?? false
                };
                CommonConfig.ChannelsConfig.SecChannels.Add(channel);
                var binding = new ChannelBinding();
                binding.RealTimeForbiddenGroupIds.AddRange(c.Elements("RealTimeForbidden").Select(f => (Guid)f.Attribute("group")));
                binding.ArchiveForbiddenGroupIds.AddRange(c.Elements("ArchiveForbidden").Select(f => (Guid)f.Attribute("group")));
                CommonConfig.ChannelsBindings[channel.Id] = binding;
            }
        }

        public User FindUser(string userName, string passwordHash)
        {
            string expected;
            if (userName == null || !_passwordHashes.TryGetValue(userName, out expected) || !string.Equals(expected, passwordHash, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return Users.First(u => string.Equals(u.Name, userName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
