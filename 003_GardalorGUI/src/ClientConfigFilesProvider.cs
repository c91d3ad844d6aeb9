/*
 * Builds full paths for one configuration's client files inside a single root directory, which is
 * read from the root path provider once, at construction. Every file name starts with the common
 * config id and ends with an extension for its kind. Session and views names can also carry the
 * user id, and they add a monitor suffix only when the monitor number is not zero.
 */
using System;
using System.IO;

namespace Gardalor.GUI
{
    public class ClientConfigFilesProvider : IClientConfigFilesProvider, IService
    {
        private readonly string _clientConfigsPath;

        public ClientConfigFilesProvider(IClientConfigRootPathProvider clientConfigRootPathProvider)
        {
            _clientConfigsPath = clientConfigRootPathProvider.ConfigPaths;
        }

        public string GetGuardConfigFilePath(Guid commonConfigId) => Path.Combine(_clientConfigsPath, $"{commonConfigId}.Guard");

        public string GetLocalConfigFilePath(Guid commonConfigId) => Path.Combine(_clientConfigsPath, commonConfigId.ToString() + ".LocalConf");
        
        public string GetSessionNewFormatFilePath(Guid currentUserId, Guid commonConfigId, int monitorNum)
        {
            // The parameters come user first, unlike GetViewsFilePath, but the name still starts
            // with the config id: monitor 0 gives "{config}_{user}.Session", and monitor 2 gives
            // "{config}_{user}_2.Session".
            string sessionFileName = monitorNum == 0 ? $"{commonConfigId}_{currentUserId}.Session" : $"{commonConfigId}_{currentUserId}_{monitorNum}.Session";

            return Path.Combine(_clientConfigsPath, sessionFileName);
        }

        public string GetSessionLegacyFormatFilePath(Guid commonConfigId, int monitorNum)
        {
            // The legacy name has no user id, so all users of one config share it: monitor 0 gives
            // "{config}.Session", and monitor 1 gives "{config}_1.Session".
            string sessionFileName = monitorNum == 0 ? $"{commonConfigId}.Session" : $"{commonConfigId}_{monitorNum}.Session";

            return Path.Combine(_clientConfigsPath, sessionFileName);
        }

        public string GetViewsFilePath(Guid commonConfigId, Guid currentUserId, int monitorNum)
        {
            string viewsFileName = monitorNum == 0 ? $"{commonConfigId}_{currentUserId}.Views" : $"{commonConfigId}_{currentUserId}_{monitorNum}.Views";
            
            return Path.Combine(_clientConfigsPath, viewsFileName);
        }
    }
}
