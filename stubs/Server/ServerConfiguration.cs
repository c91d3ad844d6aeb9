// Stand-in for the video-surveillance server: the configuration it serves, read from a local XML
// file (servers, channels, plans, the server's views and the groups that may see them, views auto-switchers, users
// and groups with password hashes and the users' scenarios, the licensed language). A user's password change is
// written back to the file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Network;
using Gardalor.OutputSound;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Scenario;

namespace Server
{
    public class ServerConfiguration
    {
        private readonly object _locker = new object();
        private readonly string _filePath;
        private readonly Dictionary<Guid, ServerInfoEx> _serverInfos = new Dictionary<Guid, ServerInfoEx>();

        public CommonConfig CommonConfig { get; }

        public List<User> Users { get; } = new List<User>();

        /// <summary>
        /// Files of live frames by channel (full paths), for the channels whose configuration names one.
        /// </summary>
        public Dictionary<Guid, string> FramesFiles { get; } = new Dictionary<Guid, string>();

        /// <summary>
        /// Frames per second of each channel that has a file of frames.
        /// </summary>
        public Dictionary<Guid, int> FramesPerSecond { get; } = new Dictionary<Guid, int>();

        /// <summary>
        /// Files of live sound (PCM WAV, full paths) by channel, for the channels whose configuration names one.
        /// </summary>
        public Dictionary<Guid, string> SoundFiles { get; } = new Dictionary<Guid, string>();

        /// <summary>
        /// Device types that the drivers of the configured devices register.
        /// </summary>
        public List<DevType_RegInfo> DeviceTypes { get; } = new List<DevType_RegInfo>();

        /// <summary>
        /// The client version the server offers (<c>&lt;Update version&gt;</c>), and the update packet it serves, if it names one.
        /// </summary>
        public Version UpdateVersion { get; }

        public string UpdatePacketPath { get; }

        /// <summary>
        /// The level, platform (x86 or x64) and type of the update packet, where <c>&lt;Update&gt;</c> names them; null for any.
        /// </summary>
        public string UpdatePacketLevel { get; }

        public string UpdatePacketPlatform { get; }

        public string UpdatePacketType { get; }

        /// <summary>
        /// Whether the configuration names an update packet of the asked level, platform (x64 or x86) and type.
        /// </summary>
        public bool HoldsUpdatePacket(string level, bool x64, string type)
        {
            return UpdatePacketPath != null && Holds(UpdatePacketLevel, level) && Holds(UpdatePacketPlatform, x64 ? "x64" : "x86") && Holds(UpdatePacketType, type);
        }

        private static bool Holds(string named, string asked)
        {
            return named == null || named == asked;
        }

        /// <summary>
        /// The server's analytics modules by id: name, and whether the server finds their events in the archive.
        /// </summary>
        public Dictionary<Guid, string> AnalyticsNames { get; } = new Dictionary<Guid, string>();

        public List<Guid> AnalyticsSupportedInArchive { get; } = new List<Guid>();

        public ServerConfiguration(string filePath)
        {
            _filePath = filePath;
            XElement root = XDocument.Load(filePath).Root;
            XElement server = root.Element("Server");
            CommonConfig = new CommonConfig
            {
                Id = (Guid)root.Attribute("id"),
                Name = (string)root.Attribute("name"),
                IP = (string)server.Attribute("ip"),
                SecondaryPort = (int)server.Attribute("port"),
                ProtocolType = (NetworkProtocol)Enum.Parse(typeof(NetworkProtocol), (string)server.Attribute("protocol")),
                ServersCount = root.Elements("Server").Count(),
                AllowedLanguage = ReadLicensedLanguage(root.Element("Licence")),
                ArchiveServiceSettings = new ArchiveServiceSettings { IsArchiveServiceEnabled = (bool?)root.Element("ArchiveService")?.Attribute("enabled") ?? false }
            };

            foreach (XElement s in root.Elements("Server"))
            {
                var secServer = new SecServer
                {
                    Id = (Guid)s.Attribute("id"),
                    Name = (string)s.Attribute("name"),
                    TimeZoneId = (string)s.Attribute("timeZone"),
                    ServerNetworkInfo = new ServerNetworkInfo
                    {
                        Ip = (string)s.Attribute("ip"),
                        Port = (int)s.Attribute("port"),
                        SslPort = (int?)s.Attribute("sslPort") ?? NetworkAddressHelper.DefaultSecurePort
                    }
                };
                CommonConfig.Servers.Add(secServer);
                _serverInfos[secServer.Id] = new ServerInfoEx
                {
                    ServerId = secServer.Id,
                    ServerVersion = (string)s.Attribute("version"),
                    WebServerVersion = (string)s.Attribute("webServerVersion"),
                    ProtocolVersion = (string)s.Attribute("protocolVersion")
                };
            }

            Dictionary<Guid, UserGroup> groups = root.Element("Groups").Elements("Group").Select(g => new UserGroup
            {
                Id = (Guid)g.Attribute("id"),
                CanExportVideoToAvi = (bool?)g.Attribute("canExportVideoToAvi") ?? false,
                CanUseArchiveExport = (bool?)g.Attribute("canUseArchiveExport") ?? false,
                CanConfigureWorkplace = (bool?)g.Attribute("canConfigureWorkplace") ?? false,
                CanAcceptAlarmWithoutConfirmation = (bool?)g.Attribute("canAcceptAlarmWithoutConfirmation") ?? false,
                CanShutdown = (bool?)g.Attribute("canShutdown") ?? false,
                CanAccessExpertMode = (bool?)g.Attribute("canAccessExpertMode") ?? false,
                CanAccessEditingAnalystPluginsInClient = (bool?)g.Attribute("canAccessEditingAnalystPluginsInClient"),
                CanUseDatabase = (bool?)g.Attribute("canUseDatabase") ?? false,
                CanAccessReports = (bool?)g.Attribute("canAccessReports") ?? false,
                CanEditParkingZoneCount = (bool?)g.Attribute("canEditParkingZoneCount") ?? false,
                CanCreateViews = (bool?)g.Attribute("canCreateViews") ?? false,
                CanAccessArchiveMarks = (bool?)g.Attribute("canAccessArchiveMarks") ?? false,
                CanAccessArchiveEpisodes = (bool?)g.Attribute("canAccessArchiveEpisodes") ?? false,
                ArchiveEpisodesAccessLevel = (ArchiveEpisodesAccessLevel)Enum.Parse(typeof(ArchiveEpisodesAccessLevel), (string)g.Attribute("archiveEpisodesAccessLevel") ?? "NoAccess"),
                CanAccessUnifiedLog = (bool?)g.Attribute("canAccessUnifiedLog") ?? false,
                CanAccessSearch = (bool?)g.Attribute("canAccessSearch") ?? false,
                CanAccessGis = (bool?)g.Attribute("canAccessGis") ?? false,
                CanChangeChannelMode = (bool?)g.Attribute("canChangeChannelMode") ?? false
            }).ToDictionary(g => g.Id);

            foreach (XElement u in root.Element("Users").Elements("User"))
            {
                Users.Add(new User
                {
                    Id = (Guid)u.Attribute("id"),
                    Name = (string)u.Attribute("name"),
                    DisplayName = (string)u.Attribute("name"),
                    UserType = UserType.ServerUser,
                    Group = groups[(Guid)u.Attribute("group")],
                    PasswordHash = (string)u.Attribute("passwordHash"),
                    UserScenarios = u.Elements("Scenario").Select(c => new UserScenario
                    {
                        Id = (Guid)c.Attribute("id"),
                        Name = (string)c.Attribute("name"),
                        NeedConfirmation = (bool?)c.Attribute("needConfirmation") ?? false
                    }).ToList()
                });
            }

            DeviceTypes.AddRange(root.Element("DeviceTypes")?.Elements("DeviceType").Select(ReadDeviceType) ?? Enumerable.Empty<DevType_RegInfo>());

            foreach (XElement m in root.Element("Analytics")?.Elements("Module") ?? Enumerable.Empty<XElement>())
            {
                AnalyticsNames[(Guid)m.Attribute("id")] = (string)m.Attribute("name");
                if ((bool?)m.Attribute("archiveEvents") ?? false)
                {
                    AnalyticsSupportedInArchive.Add((Guid)m.Attribute("id"));
                }
            }

            CommonConfig.ChannelsConfig.RootSecObject.Id = CommonConfig.Id;
            CommonConfig.ChannelsConfig.RootSecObject.Name = CommonConfig.Name;
            foreach (XElement c in root.Element("Channels").Elements("Channel"))
            {
                var channel = new SecChannel
                {
                    Id = (Guid)c.Attribute("id"),
                    Name = (string)c.Attribute("name"),
                    ArchiveEnabled = (bool?)c.Attribute("archiveEnabled") ?? false,
                    IsUseDeviceArchive = (bool?)c.Attribute("useDeviceArchive") ?? false,
                    Ip = (string)c.Attribute("ip"),
                    DevTypeId = (Guid?)c.Attribute("devType") ?? Guid.Empty,
                    IsProxyEnabled = (bool?)c.Attribute("proxy") ?? false,
                    IsSoundOn = c.Attribute("sound") != null,
                    IsIndexatorEnabled = (bool?)c.Attribute("indexator") ?? false,
                    ServerId = (Guid?)c.Attribute("server") ?? CommonConfig.Servers[0].Id,
                    AttachedAnalysts = c.Elements("Analyst").Select(a => (Guid)a.Attribute("id")).ToList()
                };
                CommonConfig.ChannelsConfig.SecChannels.Add(channel);
                CommonConfig.ChannelsConfig.RootSecObject.channels.Add(channel);
                string framesFile = (string)c.Attribute("frames");
                if (!string.IsNullOrEmpty(framesFile))
                {
                    FramesFiles[channel.Id] = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(filePath)), framesFile);
                    FramesPerSecond[channel.Id] = (int?)c.Attribute("fps") ?? 5;
                }
                if (channel.IsSoundOn)
                {
                    SoundFiles[channel.Id] = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(filePath)), (string)c.Attribute("sound"));
                }
                var binding = new ChannelBinding { ServerId = channel.ServerId };
                binding.RealTimeForbiddenGroupIds.AddRange(c.Elements("RealTimeForbidden").Select(f => (Guid)f.Attribute("group")));
                binding.ArchiveForbiddenGroupIds.AddRange(c.Elements("ArchiveForbidden").Select(f => (Guid)f.Attribute("group")));
                CommonConfig.ChannelsBindings[channel.Id] = binding;
            }

            CommonConfig.Plans.AddRange(root.Element("Plans")?.Elements("Plan").Select(p => new SecPlan
            {
                Id = (Guid)p.Attribute("id"),
                Name = (string)p.Attribute("name")
            }) ?? Enumerable.Empty<SecPlan>());

            PlanContentReader.Read(root.Element("Plans"), CommonConfig.Plans, Path.GetDirectoryName(Path.GetFullPath(filePath)));
            XElement update = root.Element("Update");
            UpdateVersion = new Version((string)update?.Attribute("version") ?? "0.0");
            if (update?.Attribute("packet") != null)
                UpdatePacketPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(filePath)), (string)update.Attribute("packet"));
            UpdatePacketLevel = (string)update?.Attribute("level");
            UpdatePacketPlatform = (string)update?.Attribute("platform");
            UpdatePacketType = (string)update?.Attribute("type");
            CommonConfig.GisConfig = GisConfigReader.Read(root.Element("Gis"));
            foreach (XElement m in root.Element("Maps")?.Elements("Map") ?? Enumerable.Empty<XElement>())
            {
                var map = new SecMap
                {
                    Id = (Guid)m.Attribute("id"),
                    Name = (string)m.Attribute("name"),
                    GridType = (GridTypes)Enum.Parse(typeof(GridTypes), (string)m.Attribute("grid")),
                    Channels = m.Elements("Channel").Select(c => (Guid)c.Attribute("id")).ToList()
                };
                CommonConfig.SecMaps.Add(map);
                foreach (XElement allowed in m.Elements("Allowed"))
                {
                    CommonConfig.AllowSecMap((Guid)allowed.Attribute("group"), map);
                }
            }
            CommonConfig.SecMapsSwitchers.AddRange(root.Element("MapsSwitchers")?.Elements("MapsSwitcher").Select(switcher => new SecMapsSwitcher
            {
                Id = (Guid)switcher.Attribute("id"),
                Name = (string)switcher.Attribute("name"),
                Interval = (int?)switcher.Attribute("interval") ?? 1,
                Maps = switcher.Elements("Map").Select(m => new SecMap { Id = (Guid)m.Attribute("id") }).ToList()
            }) ?? Enumerable.Empty<SecMapsSwitcher>());
        }

        public User FindUser(string userName, string passwordHash)
        {
            lock (_locker)
            {
                User user = Users.FirstOrDefault(u => string.Equals(u.Name, userName, StringComparison.OrdinalIgnoreCase));
                if (user == null || !string.Equals(user.PasswordHash ?? string.Empty, passwordHash ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                return user;
            }
        }

        public User FindUser(AuthInfo authInfo)
        {
            // A cloud session's requests are served for the user that the cloud sign-in accepts.
            if (authInfo == null || (authInfo.UserType != UserType.ServerUser && authInfo.UserType != UserType.Cloud))
            {
                return null;
            }
            return FindUser(authInfo.UserName, authInfo.Password);
        }

        public bool ChangePasswordHash(User user, string oldPasswordHash, string newPasswordHash)
        {
            lock (_locker)
            {
                if (!string.Equals(user.PasswordHash ?? string.Empty, oldPasswordHash, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                XDocument document = XDocument.Load(_filePath);
                document.Root.Element("Users").Elements("User").First(u => (Guid)u.Attribute("id") == user.Id).SetAttributeValue("passwordHash", newPasswordHash);
                document.Save(_filePath);
                user.PasswordHash = newPasswordHash;
                return true;
            }
        }

        /// <summary>
        /// The configuration as the given user receives it: a copy holding that user alone, whose
        /// rights are those of the user's group.
        /// </summary>
        public CommonConfig GetUserConfig(User user)
        {
            lock (_locker)
            {
                CommonConfig config = CommonConfig.ToRealCopy();
                config.Users.Add(user.ToRealCopy());
                return config;
            }
        }

        /// <summary>
        /// The configured server that the given addresses reach: its port for the address's scheme,
        /// and its own host or any address of this machine, where the stand-in runs.
        /// </summary>
        public SecServer FindServer(ServerUrls serverUrls)
        {
            foreach (string url in serverUrls?.Urls ?? new List<string>())
            {
                Uri uri = ParseUrl(url);
                if (uri == null)
                {
                    continue;
                }
                bool encrypted = uri.Scheme == Uri.UriSchemeHttps;
                SecServer server = CommonConfig.Servers.FirstOrDefault(s =>
                    (encrypted ? s.ServerNetworkInfo.SslPort : s.ServerNetworkInfo.Port) == uri.Port &&
                    (string.Equals(s.ServerNetworkInfo.Ip, uri.Host, StringComparison.OrdinalIgnoreCase) || IsThisMachine(uri.Host)));
                if (server != null)
                {
                    return server;
                }
            }
            return null;
        }

        public ServerInfoEx GetServerInfo(Guid serverId, string clientIp)
        {
            ServerInfoEx info = _serverInfos[serverId];
            return new ServerInfoEx
            {
                ServerId = info.ServerId,
                ServerVersion = info.ServerVersion,
                WebServerVersion = info.WebServerVersion,
                ProtocolVersion = info.ProtocolVersion,
                ClientIp = clientIp
            };
        }

        internal static Uri ParseUrl(string url)
        {
            return Uri.TryCreate(url.Contains("://") ? url : "http://" + url, UriKind.Absolute, out Uri uri) ? uri : null;
        }

        private static bool IsThisMachine(string host)
        {
            host = host.Trim('[', ']');
            return NetworkAddressHelper.IsLocalHost(host)
                || string.Equals(host, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase)
                || NetworkAdapters.GetAll().Any(a => a.IpAddresses.Contains(host, StringComparer.OrdinalIgnoreCase));
        }

        private static DevType_RegInfo ReadDeviceType(XElement d)
        {
            string outputSound = (string)d.Attribute("outputSound");
            string deviceOutputSound = (string)d.Attribute("deviceOutputSound");
            return new DevType_RegInfo
            {
                DeviceTypeGuid = (Guid)d.Attribute("id"),
                DevTypeBrandName = (string)d.Attribute("brand"),
                DevTypeModelName = (string)d.Attribute("model"),
                Capabilities = (DevType_Capabilities)Enum.Parse(typeof(DevType_Capabilities), (string)d.Attribute("capabilities") ?? "0"),
                SupportedOutputSoundCodec = string.IsNullOrEmpty(outputSound)
                    ? Gardalor.RealTimeFrameProviding.OutputSoundCodec.None
                    : (Gardalor.RealTimeFrameProviding.OutputSoundCodec)Enum.Parse(typeof(Gardalor.RealTimeFrameProviding.OutputSoundCodec), outputSound),
                GetOutputSoundCodec = string.IsNullOrEmpty(deviceOutputSound)
                    ? (GetOutputSoundCodec)null
                    : parameters => CreateOutputSoundCodec(deviceOutputSound)
            };
        }

        private static Gardalor.OutputSound.OutputSoundCodec CreateOutputSoundCodec(string name)
        {
            switch (name)
            {
                case "G711A":
                    return new G711AOutputSoundCodec();
                case "G711U":
                    return new G711UOutputSoundCodec();
                default:
                    throw new InvalidDataException($"The device reports an unknown sound codec {name}.");
            }
        }

        private static CultureInfo ReadLicensedLanguage(XElement licence)
        {
            var language = new CultureInfo((string)licence?.Attribute("language") ?? string.Empty);
            if (language.Equals(LicLanguageHelper.MultiLanguage))
            {
                throw new InvalidDataException("The server's licence names one interface language.");
            }
            return language;
        }
    }
}
