using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Gardalor.ClientServer;
using Gardalor.Gis.Primitives.Serializable;
using Gardalor.Network;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class CommonConfig
    {
        public Guid Id { get; set; }

        public Guid RevId { get; set; }

        public string Name { get; set; }

        public int ServersCount { get; set; }

        public string IP { get; set; }

        public int SecondaryPort { get; set; }

        public NetworkProtocol ProtocolType { get; set; }

        public ChannelsConfig ChannelsConfig { get; private set; } = new ChannelsConfig();

        public List<SecMap> SecMaps { get; set; } = new List<SecMap>();

        public List<SecMapsSwitcher> SecMapsSwitchers { get; set; } = new List<SecMapsSwitcher>();

        public ArchiveServiceSettings ArchiveServiceSettings { get; set; } = new ArchiveServiceSettings();

        public Dictionary<Guid, ChannelBinding> ChannelsBindings { get; set; } = new Dictionary<Guid, ChannelBinding>();

        public List<SecServer> Servers { get; set; } = new List<SecServer>();

        public List<User> Users { get; set; } = new List<User>();

        public List<SecPlan> Plans { get; set; } = new List<SecPlan>();

        public GisConfig GisConfig { get; set; } = new GisConfig();

        public Dictionary<Guid, List<Guid>> UserGroupsSecMaps { get; set; } = new Dictionary<Guid, List<Guid>>();

        public Dictionary<Guid, byte[]> PluginSettings { get; set; } = new Dictionary<Guid, byte[]>();

        public CultureInfo AllowedLanguage { get; set; }

        public CultureInfo GetAllowedLanguage()
        {
            return AllowedLanguage;
        }

        public bool HasServer(Guid serverId)
        {
            return Servers.Any(server => server.Id == serverId);
        }

        public SecServer GetServer(Guid serverId)
        {
            return Servers.FirstOrDefault(server => server.Id == serverId);
        }

        public SecServer GetServerByChannel(Guid channelId)
        {
            var channel = ChannelsConfig.GetChannel(channelId);
            return channel == null ? null : GetServer(channel.ServerId);
        }

        public User FindUserByAuthInfo(AuthInfo authInfo)
        {
            if (authInfo == null)
                throw new ArgumentNullException(nameof(authInfo));

            return Users.FirstOrDefault(user => string.Equals(user.Name, authInfo.UserName, StringComparison.OrdinalIgnoreCase));
        }

        public bool UserGroupHasSecMap(Guid userGroupId, SecMap secMap)
        {
            return UserGroupsSecMaps.TryGetValue(userGroupId, out var secMapIds) && secMapIds.Contains(secMap.Id);
        }

        public void AllowSecMap(Guid userGroupId, SecMap secMap)
        {
            if (!UserGroupsSecMaps.TryGetValue(userGroupId, out var secMapIds))
            {
                secMapIds = new List<Guid>();
                UserGroupsSecMaps[userGroupId] = secMapIds;
            }
            if (!secMapIds.Contains(secMap.Id))
                secMapIds.Add(secMap.Id);
        }

        public void ForbidSecMap(Guid userGroupId, SecMap secMap)
        {
            if (UserGroupsSecMaps.TryGetValue(userGroupId, out var secMapIds))
                secMapIds.Remove(secMap.Id);
        }

        public NetworkProtocol GetProtocolType()
        {
            return ProtocolType;
        }

        public void SetChannelsConfig(ChannelsConfig channelsConfig)
        {
            ChannelsConfig = channelsConfig ?? throw new ArgumentNullException(nameof(channelsConfig));
        }
    }
}
