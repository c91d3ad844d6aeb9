/*
 * Watches for common-configuration change events and decides how the client should react. The
 * constructor subscribes a handler under a fixed subscriber id, and Dispose removes that
 * subscription. Each event that carries a config passes its revision id to a long-running task.
 * That task skips repeated revisions and fetches the current user's single-user config. It then
 * asks ReloadModeProvider for the reload mode: Delayed raises ConfigurationChanged, Forced calls
 * OnConfigChangedCritical, and NotNeeded does nothing. When no config can be fetched, the task
 * chooses Forced.
 */
using System;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util.TaskUtility;

namespace Gardalor.GUI.Common.ClientConfig
{
    internal class ClientCommonConfigChangesDetector : IDisposable, ICommonConfigChangesDetector
    {
        /// <summary>
        /// The same id is passed to subscribe and unsubscribe, so Dispose removes exactly this
        /// subscription.
        /// </summary>
        private static readonly Guid CommonConfigChangedEventSubscriberId =
            new Guid("719ECAB9-1123-48E9-A99B-5AABFDF9045D");

        private readonly ICloudSingleUserCommonConfigProvider _cloudSingleUserCommonConfigProvider;
        private readonly IClientLibServicesFabric _clientLibServicesFabric;
        private readonly ICommonConfigController _commonConfigController;
        private readonly ReloadModeProvider _reloadModeProvider;
        private readonly ICredentials _credentials;
        /// <summary>
        /// Revision id of the last event handled, so a revision that arrives again is ignored.
        /// </summary>
        private Guid _lastProcessedRevId;

        public ClientCommonConfigChangesDetector(ICommonConfigController commonConfigController,
            ICloudSingleUserCommonConfigProvider cloudSingleUserCommonConfigProvider,
            IClientLibServicesFabric clientLibServicesFabric,
            ICredentials credentials)
        {
            _reloadModeProvider = new ReloadModeProvider(commonConfigController);
            _commonConfigController = commonConfigController;
            _cloudSingleUserCommonConfigProvider = cloudSingleUserCommonConfigProvider;
            _clientLibServicesFabric = clientLibServicesFabric;
            _credentials = credentials;

            EventProvider.SubscribeSystemEvent(
                CommonConfigChangedEventSubscriberId,
                typeof(CmnConfigChangedEvent),
                OnNewCommonConfigChangedEvent);
        }

        public event Action ConfigurationChanged;

        public void Dispose() => EventProvider.UnsubscribeSystemEvent(CommonConfigChangedEventSubscriberId);

        private void OnNewCommonConfigChangedEvent(object sender, NewChannelEventEventArgs ea)
        {
            // Events whose raw payload is of another type are dropped here.
            if (!(ea.ChEvent.RawEvent is CmnConfigChangedEvent commonConfigChangedEvent))
            {
                return;
            }

            // An event without a config has no revision id to compare, so it is ignored.
            if (commonConfigChangedEvent.CmnConf == null)
            {
                return;
            }

            // The fetch and the reload decision run on a long-running task rather than inside the
            // event handler.
            TaskLauncher.RunLongRunningTaskAsync(
                () => ProcessNewCommonConfigRevId(commonConfigChangedEvent.CmnConf.RevId),
                "Exception during task execution");
        }

        private void ProcessNewCommonConfigRevId(Guid revId)
        {
            try
            {
                if (_lastProcessedRevId == revId)
                {
                    return;
                }

                // The id is recorded before the fetch, so if the fetch fails, the same revision id
                // arriving later is still skipped.
                _lastProcessedRevId = revId;
                CommonConfig singleUserCommonConfig = GetSingleUserCommonConfigOrDefault();

                // A null config, from a failed fetch or a blocked user, leads to a forced reload
                // without consulting the provider.
                switch (singleUserCommonConfig == null
                            ? ReloadMode.Forced
                            : _reloadModeProvider.GetReloadMode(singleUserCommonConfig))
                {
                    case ReloadMode.Delayed:
                        Logger.GetLogger().LogInfo(
                            "The configuration has been changed but the client reload has been configured to be delayed");
                        ConfigurationChanged?.Invoke();
                        break;

                    case ReloadMode.Forced:
                        _commonConfigController.OnConfigChangedCritical();
                        break;

                    // Neither the event nor the controller is called for this mode.
                    case ReloadMode.NotNeeded:
                        return;

                    default:
                        throw new ArgumentOutOfRangeException("reloadMode");
                }
            }
            catch (Exception e)
            {
                // Any failure, including an unknown mode, is logged as a warning and not rethrown.
                Logger.LogWarning(e, "can't check new common config for critical changes");
            }
        }

        private CommonConfig GetSingleUserCommonConfigOrDefault()
        {
            try
            {
                // Cloud users get the config from the cloud provider; other users get it from a
                // provider built for their server address and profile.
                if (_credentials.GetProfile().UserType == UserType.Cloud)
                {
                    return _cloudSingleUserCommonConfigProvider.GetSingleUserCommonConfig(_credentials)
                                                               .CommonConfig;
                }

                var serverUrls = new ServerUrls(_credentials.GetServerAddress());

                return _clientLibServicesFabric
                       .CreateSingleUserConfigProvider(serverUrls, _credentials.GetProfile())
                       .GetSingleUserConfig(ClientsConfigPriority.Optimistic);
            }
            catch (ConfigProviderUserBlockedException)
            {
                // A blocked user triggers a critical reload here, and the method still returns
                // null afterwards.
                Logger.GetLogger().LogInfo("Current user has been blocked. Reload client.");
                _commonConfigController.OnConfigChangedCritical();
            }
            catch (ConfigProviderException)
            {
            }

            return null;
        }
    }
}
