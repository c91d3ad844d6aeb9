using System.IO;
using System.Linq;
using Gardalor.Config;

namespace Gardalor.GUI.Common.ClientConfig
{
    /// <summary>
    /// Compares a newly received config with the one the client runs on: a changed or removed user
    /// or group (the rights the client applies) needs a reload at once; other changes of the shared
    /// config (servers, channels, plans, maps, GIS) can wait until the user reloads.
    /// </summary>
    internal class ReloadModeProvider
    {
        private readonly ICommonConfigReader _commonConfigReader;

        public ReloadModeProvider(ICommonConfigReader commonConfigReader)
        {
            _commonConfigReader = commonConfigReader;
        }

        public ReloadMode GetReloadMode(CommonConfig newConfig)
        {
            CommonConfig currentConfig = _commonConfigReader.GetCommonConfig();
            if (currentConfig == null || currentConfig.Id != newConfig.Id)
            {
                return ReloadMode.Forced;
            }

            foreach (User user in currentConfig.Users)
            {
                User newUser = newConfig.Users.Find(u => u.Id == user.Id);
                if (newUser == null || newUser.IsBlocked || !HaveSameData(user.Group, newUser.Group))
                {
                    return ReloadMode.Forced;
                }
            }

            return HaveSameData(GetSharedData(currentConfig), GetSharedData(newConfig)) ? ReloadMode.NotNeeded : ReloadMode.Delayed;
        }

        private static object[] GetSharedData(CommonConfig config)
        {
            return new object[] { config.Servers, config.ChannelsConfig.SecChannels, config.Plans, config.SecMaps, config.GisConfig };
        }

        private static bool HaveSameData(object first, object second)
        {
            using (var firstStream = new MemoryStream())
            using (var secondStream = new MemoryStream())
            {
                BinarySerializer.Serialize(firstStream, new[] { first });
                BinarySerializer.Serialize(secondStream, new[] { second });
                return firstStream.ToArray().SequenceEqual(secondStream.ToArray());
            }
        }
    }
}
