namespace Gardalor.GUI.SelfDiagnostics.Notifiers
{
    using System;
    using System.Collections.Concurrent;

    using Config;

    using GUI.Common.ClientConfig;

    using RealTimeFrameProviding;


    /// <summary>
    /// The client proxy issue notifier.
    /// </summary>
    public sealed class ClientProxyIssueNotifier : ClientErrorIssueNotifier
    {
        /// <summary>
        /// The _client configs provider.
        /// </summary>
        private readonly IClientConfigsProvider _clientConfigsProvider;

        /// <summary>
        /// The _known servers.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, object> _knownServers =
            new ConcurrentDictionary<Guid, object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientProxyIssueNotifier"/> class.
        /// </summary>
        /// <param name="channelsConfigReader">
        /// The channels config reader.
        /// </param>
        /// <param name="rtChannelsProvider">
        /// The rt channels provider.
        /// </param>
        /// <param name="rtChannelsController">
        /// The rt channels controller.
        /// </param>
        /// <param name="realtimeCameraChannelListener">
        /// The realtime camera channel listener.
        /// </param>
        /// <param name="clientConfigsProvider">
        /// The client configs provider.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public ClientProxyIssueNotifier(
            IChannelsConfigReader channelsConfigReader, 
            IRtChannelsProvider rtChannelsProvider, 
            IRtChannelsController rtChannelsController,
            IRealTimeCameraChannelListener realtimeCameraChannelListener, 
            IClientConfigsProvider clientConfigsProvider)
            : base(channelsConfigReader, rtChannelsProvider, rtChannelsController, realtimeCameraChannelListener)
        {
            if (clientConfigsProvider == null)
            {
                throw new ArgumentNullException("clientConfigsProvider");
            }

            this._clientConfigsProvider = clientConfigsProvider;

            this.RealTimeCameraChannelListener.Register<DeviceEstablishedDataConnectionEvent>();
            this.RealTimeCameraChannelListener.Register<EstablishedInfoChannelConnectionEvent>();
            this.RealTimeCameraChannelListener.Register<NoInfoChannelConnection>();
            this.RealTimeCameraChannelListener.ChannelEventHappend += this.OnListenerEventCame;
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        public override void Dispose()
        {
            this.RealTimeCameraChannelListener.ChannelEventHappend -= this.OnListenerEventCame;

            base.Dispose();
        }

        /// <summary>
        /// The on listener event came.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="coreEventModel">
        /// The core event model.
        /// </param>
        private void OnListenerEventCame(object sender, CoreEventModel coreEventModel)
        {
            if (coreEventModel.GetTypeOfIEvent() == typeof(DeviceEstablishedDataConnectionEvent))
            {
                this.ProcessEstablishedConnection(coreEventModel);
            }

            var establishedInfoChannelConnectionEvent = coreEventModel.RawEvent as EstablishedInfoChannelConnectionEvent;
            if (establishedInfoChannelConnectionEvent != null
                && !establishedInfoChannelConnectionEvent.IsJustStarted)
            {
                this.ProcessEstablishedConnection(coreEventModel);
            }

            if (coreEventModel.GetTypeOfIEvent() == typeof(NoInfoChannelConnection))
            {
                this.ProcessInfoChannelLostConnection(coreEventModel);
            }
        }

        /// <summary>
        /// The process established connection.
        /// </summary>
        /// <param name="coreEventModel">
        /// The core event model.
        /// </param>
        private void ProcessEstablishedConnection(CoreEventModel coreEventModel)
        {
            this.TryAddKnownServer(coreEventModel);
        }

        /// <summary>
        /// The process info channel lost connection.
        /// </summary>
        /// <param name="coreEventModel">
        /// The core event model.
        /// </param>
        private void ProcessInfoChannelLostConnection(CoreEventModel coreEventModel)
        {
            if (this._clientConfigsProvider.IsProxyServers || this._clientConfigsProvider.CommonConfig.ServersCount <= 1)
            {
                return;
            }

            this.FireEvent(coreEventModel);
        }

        /// <summary>
        /// The fire event.
        /// </summary>
        /// <param name="coreEventModel">
        /// The core event model.
        /// </param>
        private void FireEvent(CoreEventModel coreEventModel)
        {
            if (!this.TryAddKnownServer(coreEventModel))
            {
                return;
            }

            var channelName =
                this._clientConfigsProvider.CommonConfig.ChannelsConfig.GetChannel(coreEventModel.ChannelId).Name;
            var issue = new IssueInfo(Gardalor.SelfDiagnostics.Issues.IssueCode.D_NO_SERVER_CONNECTION).WithObservedObject(channelName)
                               .WithLabel(channelName)
                               .WithStatus(Gardalor.SelfDiagnostics.Issues.IssueStatus.Rare);

            this.AddIssue(issue);
        }

        /// <summary>
        /// The try add known server.
        /// </summary>
        /// <param name="coreEventModel">
        /// The core event model.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool TryAddKnownServer(CoreEventModel coreEventModel)
        {
            var server = this.GetServerByChannel(coreEventModel.ChannelId);
            if (server == null)
            {
                return false;
            }

            if (this._knownServers.ContainsKey(server.Id))
            {
                return false;
            }

            this._knownServers.TryAdd(server.Id, new object());
            return true;
        }

        /// <summary>
        /// The get server by channel.
        /// </summary>
        /// <param name="channelId">
        /// The channel id.
        /// </param>
        /// <returns>
        /// The <see cref="SecServer"/>.
        /// </returns>
        private SecServer GetServerByChannel(Guid channelId)
        {
            return this._clientConfigsProvider.CommonConfig.GetServerByChannel(channelId);
        }
    }
}
