using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Gardalor.Config;
using Gardalor.GUI.Common.ClientConfig;
using GUISDK;
using Localization;

namespace Gardalor.GUI
{
    /// <summary>
    /// Owns the client's configuration state: the common config read through the reader, a local
    /// config loaded from a per-config file, the session controller and the monitor config
    /// provider. InitializeLocalConfig must run once before InitializeSession, because the session
    /// is built from LocalConfig and MonitorConfigProvider. Many members dereference CommonConfig,
    /// LocalConfig, the session or the current user without checks, so they need that setup. Guard
    /// data is saved and loaded by subscribers of SaveGuardRequest and LoadGuardRequest, which are
    /// raised after a session save and after a new session is created.
    /// </summary>
    public class ClientConfigsProvider : IService, IClientConfigsController, IClientConfigsProvider
    {
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly VideoRenderParams _videoRenderParams;
        private readonly IClientConfigFilesProvider _clientConfigFilesProvider;
        private readonly UserAuthenticationService _userAuthenticationService;
        private bool _localConfigInitialized;


        public ClientConfigsProvider(ICommonConfigReader commonConfigReader,
            VideoRenderParams videoRenderParams,
            IClientConfigFilesProvider clientConfigFilesProvider, 
            UserAuthenticationService userAuthenticationService)
        {
            if (commonConfigReader == null)
                throw new ArgumentNullException(nameof(commonConfigReader));

            if (videoRenderParams == null)
                throw new ArgumentNullException(nameof(videoRenderParams));

            if (clientConfigFilesProvider == null)
                throw new ArgumentNullException(nameof(clientConfigFilesProvider));

            _commonConfigReader = commonConfigReader;
            _videoRenderParams = videoRenderParams;
            _clientConfigFilesProvider = clientConfigFilesProvider;
            _userAuthenticationService = userAuthenticationService;
        }

        /// <summary>
        /// Reads CommonConfig afresh each time. When no common config exists, CommonConfig is null
        /// and reading Id throws.
        /// </summary>
        private Guid CommonConfigId => CommonConfig.Id;


        public LocalConfig LocalConfig { get; private set; }

        /// <summary>
        /// Every read calls the reader again. The result is null when the reader reports that no
        /// config exists.
        /// </summary>
        public CommonConfig CommonConfig
        {
            get
            {
                if (!_commonConfigReader.ConfigExists)
                {
                    return null;
                }

                return _commonConfigReader.GetCommonConfig();
            }
        }

        public ClientSessionController ClientSessionController { get; private set; }

        public IMonitorConfigProvider MonitorConfigProvider { get; private set; }

        public string GuardConfigFilePath => _clientConfigFilesProvider.GetGuardConfigFilePath(CommonConfigId);

        public ChannelsConfig ChannelsConfig => CommonConfig.ChannelsConfig;

        public IEnumerable<SecMap> SecMaps => CommonConfig.SecMaps;

        public bool IsProxyServers => LocalConfig.IsProxyServers;

        public bool ArchiveExportAvailable
        {
            get
            {
                // Export needs both group permissions; either one alone returns false.
                return _userAuthenticationService.CurrentUser.Group.CanExportVideoToAvi &&
                       _userAuthenticationService.CurrentUser.Group.CanUseArchiveExport;
            }
        }

        public bool IsAlarmOnPlanEnabled => LocalConfig.IsAlarmOnPlanEnabled;

        public bool ConfigureWorkplaceAvailable =>
            _userAuthenticationService.CurrentUser.Group.CanConfigureWorkplace;

        public bool IsDigitalSignatureEnabled => LocalConfig.IsDigitalSignatureEnabled;

        public string DigitalSignatureCertificateThumbprint => LocalConfig.DigitalSignatureCertificateThumbprint;

        public bool AlwaysUseClientTimeZone => LocalConfig.AlwaysUseClientTimeZone;
        /// <summary>
        /// All three must hold: the archive service is enabled, the user is not a union user, and
        /// authentication is not in software mode.
        /// </summary>
        public bool IsArchiveEpisodesServiceEnabled =>
            CommonConfig.ArchiveServiceSettings.IsArchiveServiceEnabled &&
            !_userAuthenticationService.CurrentUser.IsUnionUser &&
            _userAuthenticationService.AuthenticationMode != AuthenticationMode.Software;

        /// <summary>
        /// Reading returns false when the local config is not loaded yet. Setting through the
        /// controller interface requires it to be loaded.
        /// </summary>
        bool IClientConfigsProvider.ShowSelfDiagnosticsNotifications =>
            LocalConfig != null && LocalConfig.ShowSelfDiagnosticsNotifications;

        bool IClientConfigsController.ShowSelfDiagnosticsNotifications
        {
            set { LocalConfig.ShowSelfDiagnosticsNotifications = value; }
        }

        public string GetLocalConfigFilePath(Guid commonConfigId)
        {
            return _clientConfigFilesProvider.GetLocalConfigFilePath(commonConfigId);
        }

        public void Dispose()
        {
        }

        public void SaveLocalConfig()
        {
            // Any failure to write is logged and swallowed, so callers never see a save error.
            try
            {
                var configPath = GetLocalConfigFilePath(CommonConfigId);
                LocalConfigSerializer.SaveLocalConfig(LocalConfig, configPath);
            }
            catch (Exception e)
            {
                Logger.GetLogger().LogExceptionAsError(e, "rtfgljj");
            }
        }

        public void SaveCurrentSessionWithCorrectCloseFlag(bool saveGuards = false)
        {
            // Passes false to NotifyIsClientCrushedChanged before saving. InitializeSession passes
            // true for an existing session, so this is the path for a normal close.
            ClientSessionController?.NotifyIsClientCrushedChanged(false);
            SaveCurrentSession(saveGuards);
        }

        public void SaveCurrentSession(bool saveGuards = false)
        {
            // With no session yet, nothing is written and no guard request is raised.
            if (ClientSessionController == null)
                return;

            SaveSessionOnDisk();

            // Guards are requested only after the session itself has been saved.
            if (saveGuards)
                RaiseSaveGuardRequest();
        }

        public List<Guid> GetAllowedRealtimeChannels()
        {
            // Keeps the binding keys whose real-time access is not forbidden for the current
            // user's group. Channels without a binding are never listed.
            return CommonConfig.ChannelsBindings.Keys
                .Where(chId => !CommonConfig.ChannelsBindings[chId].IsRealTimeForbidden(_userAuthenticationService.CurrentUser.Group))
                .ToList();
        }

        public List<Guid> GetAllowedArchiveChannels()
        {
            var allowedChannels = new List<Guid>();
            foreach (var secChannel in CommonConfig.ChannelsConfig.SecChannels)
            {
                if (IsArchiveForbiddenForCurrent(secChannel.Id))
                    continue;
                // Example: a channel with its own archive disabled but using the device archive is
                // still included, as long as its binding allows archive access.
                if (secChannel.ArchiveEnabled || secChannel.IsUseDeviceArchive)
                    allowedChannels.Add(secChannel.Id);
            }
            return allowedChannels;
        }

        public IEnumerable<SecChannel> GetSecChannels()
        {
            return CommonConfig.ChannelsConfig.SecChannels;
        }

        internal void InitializeLocalConfig()
        {
            // The flag is set right after the precondition check, before loading. A later failure
            // therefore does not allow a second attempt.
            if (_localConfigInitialized)
            {
                return;
            }

            CheckForInitialize();
            _localConfigInitialized = true;

            var configPath = GetLocalConfigFilePath(CommonConfigId);

            if (File.Exists(configPath))
            {
                try
                {
                    LocalConfig = LocalConfigSerializer.LoadLocalConfig(configPath);
                }
                catch (Exception e)
                {
                    Logger.GetLogger().LogExceptionAsError(e, "Failed to download the local configuration file.");
                    RaiseThrowInfo(Strings.GUI.MainWindow.LoadingLocalConfigError);
                }
            }


            if (LocalConfig == null)
            {
                LocalConfig = new LocalConfig();
            }

            // The local config is initialized against the common config before any of its values
            // are copied out.
            LocalConfig.Initialize(CommonConfig);

            _videoRenderParams.IsMaximumFpsActivated = LocalConfig.IsMaximumFpsActivated;
            _videoRenderParams.MaximumFps = LocalConfig.MaximumFps;

            // DXVA is on only if the render parameters allow it and the local setting is exactly
            // true.
            _videoRenderParams.IsUseDXVA =
                _videoRenderParams.CanActivateDXVA() &&
                LocalConfig.IsUseDXVA == true;
            GUIcommon.PreferableStreamType = LocalConfig.PreferableStreamType;
            GUIcommon.IsVisualizeLowQuality = !LocalConfig.IsVisualizeHighQuality;


            // Replaces the common config's channel config with the local one built with real time
            // allowed and archive not allowed. Later reads of ChannelsConfig see this filtered
            // version.
            var localChannelsConfig = LocalConfig.ConstructLocalChannelsConfig(CommonConfig.ChannelsConfig, realtimeAllowed: true, archiveAllowed: false);
            CommonConfig.SetChannelsConfig(localChannelsConfig);

            GUIcommon.IsPlaySoundWhenActive = LocalConfig.SoundConfig.PlaySoundOnlyForActiveChannel;
            GUIcommon.OutputSoundButtonMode = LocalConfig.SoundConfig.OutputSoundButtonMode;
            // When no preferred device is set, the shared preferred id is left unchanged.
            if (LocalConfig.SoundConfig.PreferedDeviceId != null)
            {
                GUIcommon.SoundCaptureDevicePreferredId = LocalConfig.SoundConfig.PreferedDeviceId.Value;
            }

            // Example: proxy servers enabled locally but only one server gives false here, so the
            // proxy is used only if the union-user rule below applies.
            var mustBeUseProxy = LocalConfig.IsProxyServers && CommonConfig.ServersCount > 1;
            var unionUserProxy = _userAuthenticationService.CurrentUser.IsUnionUser && LocalConfig.IsShouldEnableProxyByDefault;
            ConnectionSettings.IsUseProxy = mustBeUseProxy || unionUserProxy;

            // With no current user the comparison yields false, so only an explicit lack of this
            // permission forces auto-accept off.
            if (_userAuthenticationService.CurrentUser?.Group.CanAcceptAlarmWithoutConfirmation == false)
            {
                LocalConfig.IsAutoAcceptAlarmEnabled = false;
            }

            // Created last, from the final LocalConfig. The reloader and the session controller
            // read it.
            MonitorConfigProvider = new MonitorConfigProvider(LocalConfig);
        }

        internal void InitializeSession(IUserInteractiveService userInteractiveService)
        {
            // An existing session is first marked with true and saved before it is replaced.
            if (ClientSessionController != null)
            {
                ClientSessionController.NotifyIsClientCrushedChanged(true);
                SaveCurrentSession();
            }

            ClientSessionController = new ClientSessionController(_commonConfigReader, _clientConfigFilesProvider, LocalConfig, GuardConfigFilePath, userInteractiveService, MonitorConfigProvider, _userAuthenticationService);

            // Raised after the new controller exists, so subscribers can load guards into it.
            RaiseLoadGuardRequest();
        }

        /// <summary>
        /// Enforces that initialization starts from a fresh state: a common config exists, and
        /// neither a local config nor a session has been created yet.
        /// </summary>
        private void CheckForInitialize()
        {
            if (CommonConfig == null)
                throw new GardalorException("An empty configuration was found at the individualization of the client.");

            if (LocalConfig != null)
                throw new GardalorException("An incorrect local configuration is detected when the client is initialized.");

            if (ClientSessionController != null)
                throw new GardalorException("An incorrect session was found at the individualization of the client.");
        }

        internal void RemoveSession()
        {
            // Requires InitializeSession to have run first; there is no null check here.
            ClientSessionController.RemoveSession();
        }

        internal void SessionSaveWindowMaximizedState(WindowState windowState)
        {
            if (ClientSessionController == null)
                return;

            // Minimized is ignored, so the stored maximized-or-normal state from before minimizing
            // is kept.
            if (windowState == WindowState.Minimized)
                return;

            var maximized = windowState == WindowState.Maximized;
            ClientSessionController.ClientWindowOptionsProvider.UpdateWindowMaximized(maximized);
        }

        internal void SessionSaveWindowBounds(Rect windowBounds)
        {
            // Requires an existing session, unlike the maximized-state update above.
            ClientSessionController.UpdateWindowBounds(windowBounds);
        }

        #region Private methods

        internal void WaitForSaveSession()
        {
            // Does nothing when no session exists.
            ClientSessionController?.WaitForSaveSession();
        }

        private void SaveSessionOnDisk()
        {
            ClientSessionController.SaveSession();
        }

        #endregion
        #region Events
        internal event Action SaveGuardRequest;
        internal event Action LoadGuardRequest;
        public event Action<string> ThrowInfo;
        #endregion

        private void RaiseThrowInfo(string info)
        {
            ThrowInfo?.Invoke(info);
        }

        private bool IsArchiveForbiddenForCurrent(Guid channelId)
        {
            // Looks up the channel's binding through the indexer and checks it against
            // the current user's group.
            return CommonConfig.ChannelsBindings[channelId].IsArchiveForbidden(_userAuthenticationService.CurrentUser.Group);
        }

        private void RaiseLoadGuardRequest()
        {
            LoadGuardRequest?.Invoke();
        }
        private void RaiseSaveGuardRequest()
        {
            SaveGuardRequest?.Invoke();
        }
    }
}
