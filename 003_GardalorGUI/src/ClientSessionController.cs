/*
 * Keeps the client session for one monitor in memory, loads it from disk when constructed and
 * writes it back on a thread-pool thread. The constructor builds the session and views file paths
 * from the logged-in user, the common config and the monitor the client was created on. It then
 * reads the stored session or builds a new one, and hands that same object to the views, search
 * and window-option providers, so their changes and the flag properties here all land in one
 * object. SaveSession serializes it together with the views, and WaitForSaveSession lets a caller
 * block until that background write signals completion.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using Gardalor.Config;
using Gardalor.GUI.LocalViews;
using GUISDK;

namespace Gardalor.GUI
{
    public class ClientSessionController : IClientSessionController
    {
        /// <summary>
        /// Upper bound for WaitForSaveSession: 30000 ms, so a stuck save delays the caller by at
        /// most 30 seconds.
        /// </summary>
        private const int WaitForSaveSessionTimeMs = 30000;
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly IUserInteractiveService _userInteractiveService;
        private readonly IClientConfigFilesProvider _clientConfigFilesProvider;
        private readonly LocalConfig _localConfig;
        private readonly IMonitorConfigProvider _monitorConfigProvider;
        private readonly IUserAuthenticationService _userAuthenticationService;
        private readonly string _viewsFilePath;
        private readonly string _guardConfigFilePath;
        /// <summary>
        /// Taken by the background save work so that two queued saves never write the session and
        /// views files at the same time.
        /// </summary>
        private readonly object _saveCurrentSessionOnDiskLocker = new object();
        private Session _session;
        /// <summary>
        /// Starts signaled, so WaitForSaveSession returns at once when no save has been started.
        /// SaveSession resets it, and the worker sets it again when done, whether or not the write
        /// threw.
        /// </summary>
        private readonly ManualResetEvent _manualResetEvent = new ManualResetEvent(true);
        /// <summary>
        /// Used for saving and for cleanup after a failed save; after construction it points at the
        /// new-format file for the creating monitor.
        /// </summary>
        private string _sessionFilePath;

        public ClientSessionController(
            ICommonConfigReader commonConfigReader,
            IClientConfigFilesProvider clientConfigFilesProvider,
            LocalConfig localConfig,
            string guardConfigFilePath,
            IUserInteractiveService userInteractiveService,
            IMonitorConfigProvider monitorConfigProvider,
            IUserAuthenticationService userAuthenticationService)
        {
            _commonConfigReader = commonConfigReader;
            _userInteractiveService = userInteractiveService;
            _clientConfigFilesProvider = clientConfigFilesProvider;
            _localConfig = localConfig;
            _guardConfigFilePath = guardConfigFilePath;
            _userInteractiveService = userInteractiveService;
            _monitorConfigProvider = monitorConfigProvider;
            _userAuthenticationService = userAuthenticationService;

            var monitorNumber = _monitorConfigProvider.ClientCreatedOnMonitor;
            _viewsFilePath = GetViewsFilePath(monitorNumber);
            _sessionFilePath = GetSessionFilePath(monitorNumber);

            // Reading goes through the fallback path (new format if that file exists, otherwise
            // legacy). The path is then switched to the new-format one, so a session found only in
            // the legacy file is loaded once and written back in the new format.
            var session = TryReadSessionFromFile(_sessionFilePath);
            _sessionFilePath = GetSessionNewFormatFilePath(monitorNumber);
            // A missing or unreadable file yields null and a fresh session from the common config.
            // It must be assigned before the providers below, which all receive this instance.
            _session = session ?? CreateSession();
            LocalViewsProvider = new LocalViewsProvider(commonConfigReader, _viewsFilePath, _session, userInteractiveService, monitorConfigProvider);

            InteractiveSearchConfigProvider = new InteractiveSearchConfigProvider(_session.MotionObjectsSearchConfig);
            ClientWindowOptionsProvider = new ClientWindowOptionsProvider(_session);
        }

        public Guid LastViewSwitcherId
        {
            get => _session.LastActiveMapsSwitcher;
            set => _session.LastActiveMapsSwitcher = value;
        }

        public bool NeedAskAboutDisablingHardwareAcceleration
        {
            // Null means the question was never answered, so the default is to ask; the two
            // properties below follow the same rule.
            get => _session.NeedAskAboutDisablingHardwareAcceleration ?? true;
            set => _session.NeedAskAboutDisablingHardwareAcceleration = value;
        }

        public bool NeedAskAboutUpdatingVideoCardDriver
        {
            get => _session.NeedAskAboutUpdatingVideoCardDriver ?? true;
            set => _session.NeedAskAboutUpdatingVideoCardDriver = value;
        }

        public bool NeedAskAboutEnablingHardwareAcceleration
        {
            get => _session.NeedAskAboutEnablingHardwareAcceleration ?? true;
            set => _session.NeedAskAboutEnablingHardwareAcceleration = value;
        }

        public InteractiveSearchConfigProvider InteractiveSearchConfigProvider { get; }
        public LocalViewsProvider LocalViewsProvider { get; }
        public ClientWindowOptionsProvider ClientWindowOptionsProvider { get; }

        /// <summary>
        /// Deletes at most one file: the new-format session file if it exists, otherwise the local
        /// config file, otherwise the views file, and shows the same notice after the delete. The
        /// legacy-format session file is not touched here.
        /// </summary>
        public void RemoveSession()
        {
            var monitorNumber = _monitorConfigProvider.ClientCreatedOnMonitor;

            var sessionNewFormatFilePath = GetSessionNewFormatFilePath(monitorNumber);

            var configId = GetCommonConfigId();
            var localConfigFilePath = _clientConfigFilesProvider.GetLocalConfigFilePath(configId);

            if (File.Exists(sessionNewFormatFilePath))
            {
                File.Delete(sessionNewFormatFilePath);
                _userInteractiveService.ShowInfo(Localization.Strings.GUI.MainWindow.SessionFormatMaybeChanged);
            }
            else if (File.Exists(localConfigFilePath))
            {
                File.Delete(localConfigFilePath);
                _userInteractiveService.ShowInfo(Localization.Strings.GUI.MainWindow.SessionFormatMaybeChanged);
            }
            else if (File.Exists(_viewsFilePath))
            {
                File.Delete(_viewsFilePath);
                _userInteractiveService.ShowInfo(Localization.Strings.GUI.MainWindow.SessionFormatMaybeChanged);
            }
        }

        public void UpdateWindowBounds(Rect windowBounds)
        {
            ClientWindowOptionsProvider?.UpdateWindowBounds(windowBounds);
        }

        public void SaveSession()
        {
            // Reset before queuing, so a WaitForSaveSession call made right after this one blocks
            // until the worker finishes.
            _manualResetEvent.Reset();
            ThreadPool.QueueUserWorkItem(
                state =>
                {
                    lock (_saveCurrentSessionOnDiskLocker)
                    {
                        try
                        {
                            SaveSessionOnDisk();
                        }
                        catch (Exception ex)
                        {
                            Logger.GetLogger().LogExceptionAsError(ex, "Failed to save the current session.");
                            // Removing the file after an exception means the next load finds no
                            // session file and builds a new session, rather than reading the
                            // result of a save that threw.
                            if (File.Exists(_sessionFilePath))
                            {
                                File.Delete(_sessionFilePath);
                            }
                        }
                        finally
                        {
                            _manualResetEvent.Set();
                        }
                    }
                },
                null);
        }

        public void WaitForSaveSession()
        {
            // Waits only when the views provider reports views; otherwise it returns at once. The
            // wait ends after at most WaitForSaveSessionTimeMs, even if the save has not finished.
            if (LocalViewsProvider.ViewsExist)
            {
                _manualResetEvent.WaitOne(WaitForSaveSessionTimeMs);
            }
        }

        public void NotifyIsClientCrushedChanged(bool isClientCrushed)
        {
            _session.IsClientCrushed = isClientCrushed;
        }

        public LocalViewsProvider GetLocalViewsProviderByMonitorNumber(int monitorNumber)
        {
            // The creating monitor reuses the live provider. Any other monitor gets a new provider
            // built from that monitor's files on every call, so changes made through it are not
            // shared with later calls.
            if (monitorNumber == _monitorConfigProvider.ClientCreatedOnMonitor)
            {
                return LocalViewsProvider;
            }

            var viewsFilePath = GetViewsFilePath(monitorNumber);
            var sessionFilePath = GetSessionFilePath(monitorNumber);

            var session = TryReadSessionFromFile(sessionFilePath) ?? CreateSession();

            return new LocalViewsProvider(
                _commonConfigReader,
                viewsFilePath,
                session,
                _userInteractiveService,
                _monitorConfigProvider);
        }

        private void SaveSessionOnDisk()
        {
            // Connection details are copied into the session only while a user is logged in;
            // otherwise the values already in the session are saved unchanged.
            if (_userAuthenticationService.CurrentUser != null)
            {
                var currentConnectionData = _userAuthenticationService.GetCurrentConnectionData();
                _session.User = currentConnectionData.User.UserName;
                _session.ServerIp = currentConnectionData.ServerIp;
                _session.ServerPort = currentConnectionData.ServerPort;
                _session.IsExternalUser = currentConnectionData.User.UserType == UserType.External;
            }

            // The session is serialized into memory first and the file is written from the
            // complete byte array, so an exception from the serializer is thrown before the file
            // is touched.
            using (var ms = new MemoryStream())
            {
                SessionSerializer.WriteToStream(ms, _session);
                FileUtils.WriteAllBinaryData(_sessionFilePath, ms.ToArray());
            }

            // Views are written after the session, inside the same lock and try as the session
            // write, so a failure here also triggers the session file deletion in SaveSession.
            LocalViewsProvider.SaveViewsOnDisk();
        }

        private Session TryReadSessionFromFile(string sessionFilePath)
        {
            // Null tells the caller to create a new session.
            if (!File.Exists(sessionFilePath))
            {
                return null;
            }

            Session session = null;

            try
            {
                using (var stream = new MemoryStream(File.ReadAllBytes(sessionFilePath)))
                {
                    Logger.GetLogger().LogInfo("Session file length = " + stream.Length.ToString(CultureInfo.InvariantCulture));
                    session = SessionSerializer.ReadFromStream<Session>(stream);
                }

                // Validation runs inside the try, so a session that cannot be repaired is handled
                // the same way as one that cannot be deserialized.
                session.ValidateAndRepair(_localConfig, _userAuthenticationService.CurrentUser, _guardConfigFilePath);
            }
            catch (Exception ex)
            {
                // Any read or validation error is logged and shown to the user, and the file is
                // deleted before null is returned. The caller then falls back to CreateSession,
                // and the bad file is not read again.
                Logger.GetLogger().LogExceptionAsError(ex, "Failed to load session {3A081B16-10FE-459D-8B34-3097CB683E02}");
                _userInteractiveService.ShowInfo(Localization.Strings.GUI.MainWindow.LoadingSessionError);
                File.Delete(sessionFilePath);
                session = null;
            }

            return session;
        }

        private Session CreateSession()
        {
            var commonConfig = _commonConfigReader.GetCommonConfig();
            var currentConnectionData = _userAuthenticationService.GetCurrentConnectionData();
            // User falls back to an empty string when nobody is logged in, and a null or empty
            // server address is stored as an empty string.
            var session = new Session(commonConfig)
            {
                User = _userAuthenticationService.CurrentUser?.Name ?? string.Empty,
                ServerIp = !string.IsNullOrEmpty(currentConnectionData.ServerIp) ? currentConnectionData.ServerIp : string.Empty,
            };

            // A zero port is treated as unknown and leaves whatever port the Session constructor
            // set.
            if (currentConnectionData.ServerPort != 0)
                session.ServerPort = currentConnectionData.ServerPort;

            return session;
        }

        private Guid GetCommonConfigId()
        {
            return _commonConfigReader.GetCommonConfig().Id;
        }

        private string GetViewsFilePath(int monitorNumber)
        {
            // The views path and the new-format session path both depend on the user id, so
            // without a logged-in user both helpers return an empty path.
            if (_userAuthenticationService.CurrentUser == null)
            {
                return string.Empty;
            }

            var userId = _userAuthenticationService.CurrentUser.Id;
            var configId = GetCommonConfigId();
            return _clientConfigFilesProvider.GetViewsFilePath(configId, userId, monitorNumber);
        }

        private string GetSessionNewFormatFilePath(int monitorNumber)
        {
            if (_userAuthenticationService.CurrentUser == null)
            {
                return string.Empty;
            }

            var userId = _userAuthenticationService.CurrentUser.Id;
            var configId = GetCommonConfigId();
            return _clientConfigFilesProvider.GetSessionNewFormatFilePath(userId, configId, monitorNumber);
        }

        /// <summary>
        /// The legacy path is keyed by config id and monitor only, with no user id, so it does not
        /// need a logged-in user.
        /// </summary>
        private string GetSessionLegacyFormatFilePath(int monitorNumber)
        {
            var configId = GetCommonConfigId();
            return _clientConfigFilesProvider.GetSessionLegacyFormatFilePath(configId, monitorNumber);
        }

        private string GetSessionFilePath(int monitorNumber)
        {
            // For example, with monitor 2, if the new-format file for the current user and config
            // exists, its path is returned. If not, the legacy path for the config and monitor 2
            // is returned, whether or not that file exists.
            var sessionFilePath = GetSessionNewFormatFilePath(monitorNumber);
            if (!File.Exists(sessionFilePath))
            {
                sessionFilePath = GetSessionLegacyFormatFilePath(monitorNumber);
            }

            return sessionFilePath;
        }
    }
}
