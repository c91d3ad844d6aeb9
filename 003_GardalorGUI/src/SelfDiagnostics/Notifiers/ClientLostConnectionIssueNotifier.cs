// ClientLostConnectionIssueNotifier.cs

namespace Gardalor.GUI.SelfDiagnostics.Notifiers
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;

    using Config;

    using RealTimeFrameProviding;


    /// <summary>
    /// The client error issue notifier.
    /// </summary>
    public sealed class ClientLostConnectionIssueNotifier : ClientErrorIssueNotifier
    {
        /// <summary>
        /// The timeout when lost connection its problem ms.
        /// </summary>
        private const int TimeoutWhenLostConnectionItsProblemMs = 30000;

        /// <summary>
        /// The time comparer.
        /// </summary>
        private readonly ITimeComparer _timeComparer;

        /// <summary>
        /// The _channels that had connection earlier.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, DateTime> _channelsThatHadConnectionEarlier =
            new ConcurrentDictionary<Guid, DateTime>();

        /// <summary>
        /// The _lost connection channels.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, DateTime> _lostConnectionChannels =
            new ConcurrentDictionary<Guid, DateTime>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientLostConnectionIssueNotifier"/> class.
        /// </summary>
        /// <param name="channelsConfigReader">
        /// The channels config reader.
        /// </param>
        /// <param name="rtChannelsProvider">
        /// The rt Channels Provider.
        /// </param>
        /// <param name="rtChannelsController">
        /// The rt Channels Controller.
        /// </param>
        /// <param name="realTimeCameraChannelListener">
        /// The real time camera channel listener.
        /// </param>
        /// <param name="timeComparer">
        /// The time Comparer.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public ClientLostConnectionIssueNotifier(
            IChannelsConfigReader channelsConfigReader, 
            IRtChannelsProvider rtChannelsProvider, 
            IRtChannelsController rtChannelsController,
            IRealTimeCameraChannelListener realTimeCameraChannelListener, 
            ITimeComparer timeComparer)
            : base(channelsConfigReader, rtChannelsProvider, rtChannelsController, realTimeCameraChannelListener)
        {
            if (timeComparer == null)
            {
                throw new ArgumentNullException("timeComparer");
            }

            this._timeComparer = timeComparer;

            this.RealTimeCameraChannelListener.Register<DeviceContiniousNoConnectionEvent>();
            this.RealTimeCameraChannelListener.Register<DeviceNoDataConnectionEvent>();
            this.RealTimeCameraChannelListener.Register<DeviceConnectionAttemptEvent>();
            this.RealTimeCameraChannelListener.Register<DeviceEstablishedDataConnectionEvent>();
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
            if (coreEventModel.GetTypeOfIEvent() == typeof(DeviceContiniousNoConnectionEvent)
                || coreEventModel.GetTypeOfIEvent() == typeof(DeviceNoDataConnectionEvent))
            {
                this.ProcessConnectionHasBeenLost(coreEventModel);
            }

            if (coreEventModel.GetTypeOfIEvent() == typeof(NoInfoChannelConnection))
            {
                this.ProcessConnectionHasBeenLost(coreEventModel);
            }

            if (coreEventModel.GetTypeOfIEvent() == typeof(DeviceEstablishedDataConnectionEvent))
            {
                this.ProcessEstablishedConnection(coreEventModel);
            }

            if (coreEventModel.GetTypeOfIEvent() == typeof(DeviceConnectionAttemptEvent))
            {
                this.ProcessAttemptToEstablishConnectionWithDevice(coreEventModel);
            }
        }

        /// <summary>
        /// The process connection has been lost.
        /// </summary>
        /// <param name="coreEventModel">
        /// The core event model.
        /// </param>
        private void ProcessConnectionHasBeenLost(CoreEventModel coreEventModel)
        {
            this.ProcessEvent(coreEventModel);
        }

        /// <summary>
        /// The process established connection.
        /// </summary>
        /// <param name="coreEventModel">
        /// The core event model.
        /// </param>
        private void ProcessEstablishedConnection(CoreEventModel coreEventModel)
        {
            DateTime val;
            if (this._lostConnectionChannels.TryRemove(coreEventModel.ChannelId, out val) && this._lostConnectionChannels.IsEmpty)
            {
                this.ResolveIssue(this.CreateIssue(coreEventModel.ChannelId));
            }
            this._channelsThatHadConnectionEarlier.TryAdd(coreEventModel.ChannelId, DateTime.UtcNow);
        }

        /// <summary>
        /// The process attempt to establish connection with device.
        /// </summary>
        /// <param name="coreEventModel">
        /// The core event model.
        /// </param>
        private void ProcessAttemptToEstablishConnectionWithDevice(CoreEventModel coreEventModel)
        {
            if (this._channelsThatHadConnectionEarlier.ContainsKey(coreEventModel.ChannelId))
            {
                return;
            }

            if (!this.RtChannelsProvider.IsRealTimeCameraChannelExist(coreEventModel.ChannelId))
            {
                return;
            }

            var channel = this.RtChannelsProvider.GetRealTimeCameraChannel(coreEventModel.ChannelId);

            foreach (var settingsPair in
                channel.ChDef.StreamsSettings.Where(x => x.Value.IsEnabled).Select(x => x.Key))
            {
                var streamState = StreamState.NotRunning;

                if (!channel.State.TryGetStreamState(
                        settingsPair.ToVideoChannelStreamType(), 
                        out streamState) || streamState != StreamState.WaitingToConnectToServer)
                {
                    this.ProcessEvent(coreEventModel);
                    return;
                }
            }
        }

        /// <summary>
        /// The process event.
        /// </summary>
        /// <param name="coreEventModel">
        /// The core event model.
        /// </param>
        private void ProcessEvent(CoreEventModel coreEventModel)
        {
            if (!this._lostConnectionChannels.ContainsKey(coreEventModel.ChannelId))
            {
                this._lostConnectionChannels.TryAdd(coreEventModel.ChannelId, DateTime.UtcNow);
                return;
            }

            DateTime previousNotify;
            if (!this._lostConnectionChannels.TryGetValue(coreEventModel.ChannelId, out previousNotify))
            {
                return;
            }

            if (!this._timeComparer.IsMoreThenGivenTimeoutMs(DateTime.UtcNow, previousNotify, TimeoutWhenLostConnectionItsProblemMs))
            {
                return;
            }

            this._lostConnectionChannels.TryUpdate(coreEventModel.ChannelId, DateTime.UtcNow, previousNotify);

            DateTime val;
            this._channelsThatHadConnectionEarlier.TryRemove(coreEventModel.ChannelId, out val);

            var issueInfo = this.CreateIssue(coreEventModel.ChannelId);

            this.AddIssue(issueInfo);
        }

        /// <summary>
        /// The create issue.
        /// </summary>
        /// <param name="channelId">
        /// The channel id.
        /// </param>
        /// <returns>
        /// Информация о проблеме <see cref="IssueInfo"/>.
        /// </returns>
        private IssueInfo CreateIssue(Guid channelId)
        {
            if (
                this.ChannelFullConfigs.All(
                    t =>
                    t.ChDef.Id != channelId))
            {
                return null;
            }

            var channel = this.ChannelFullConfigs.First(channel1 => channel1.ChDef.Id == channelId);

            var label = channel.ChDef.AddressPoint.GetLocalizedAddressPoint();
            var value = channel.ChDef.Name + ", " + label;
            var issue = new IssueInfo(Gardalor.SelfDiagnostics.Issues.IssueCode.A_DEVICE_NO_CONNECTION).WithObservedObject(value)
                               .WithLabel(value);
            return issue;
        }
    }
}
