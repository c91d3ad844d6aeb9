// ClientUnauthorizedErrorIssueNotifier.cs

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
    public sealed class ClientUnauthorizedErrorIssueNotifier : ClientErrorIssueNotifier
    {
        /// <summary>
        /// The delay between notification at same channel ms.
        /// </summary>
        private const int DelayBetweenNotificationAtSameChannelMs = 30000;

        /// <summary>
        /// The time comparer.
        /// </summary>
        private readonly ITimeComparer _timeComparer;

        /// <summary>
        /// The _unauthorized channels.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, DateTime> _unauthorizedChannels =
            new ConcurrentDictionary<Guid, DateTime>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientUnauthorizedErrorIssueNotifier"/> class.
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
        /// <param name="realtimeCameraChannelListener">
        /// The realtime camera channel listener.
        /// </param>
        /// <param name="timeComparer">
        /// The time comparer.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public ClientUnauthorizedErrorIssueNotifier(
            IChannelsConfigReader channelsConfigReader, 
            IRtChannelsProvider rtChannelsProvider, 
            IRtChannelsController rtChannelsController, 
            IRealTimeCameraChannelListener realtimeCameraChannelListener, 
            ITimeComparer timeComparer)
            : base(channelsConfigReader, rtChannelsProvider, rtChannelsController, realtimeCameraChannelListener)
        {
            if (timeComparer == null)
            {
                throw new ArgumentNullException("timeComparer");
            }

            this._timeComparer = timeComparer;

            this.RealTimeCameraChannelListener.Register<DeviceUnauthorizedErrorEvent>();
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
            if (coreEventModel.GetTypeOfIEvent() != typeof(DeviceUnauthorizedErrorEvent))
            {
                return;
            }

            this.ProcessDeviceAuthorizationError(coreEventModel);
        }

        /// <summary>
        /// The process device authorization error.
        /// </summary>
        /// <param name="coreEventModel">
        /// The core event model.
        /// </param>
        private void ProcessDeviceAuthorizationError(CoreEventModel coreEventModel)
        {
            if (!this._unauthorizedChannels.ContainsKey(coreEventModel.ChannelId))
            {
                this._unauthorizedChannels.TryAdd(coreEventModel.ChannelId, DateTime.UtcNow);
                this.FireEvent(coreEventModel.ChannelId);

                return;
            }

            DateTime previousNotify;
            if (!this._unauthorizedChannels.TryGetValue(coreEventModel.ChannelId, out previousNotify))
            {
                return;
            }

            if (!this._timeComparer.IsMoreThenGivenTimeoutMs(DateTime.UtcNow, previousNotify, DelayBetweenNotificationAtSameChannelMs))
            {
                return;
            }

            this._unauthorizedChannels.TryUpdate(coreEventModel.ChannelId, DateTime.UtcNow, previousNotify);

            this.FireEvent(coreEventModel.ChannelId);
        }

        /// <summary>
        /// The fire event.
        /// </summary>
        /// <param name="channelId">
        /// The channel id.
        /// </param>
        private void FireEvent(Guid channelId)
        {
            var channel = this.ChannelFullConfigs.First(channel1 => channel1.ChDef.Id == channelId);

            var value = channel.ChDef.Name + ", " + channel.ChDef.AddressPoint;
            var issue = new IssueInfo(Gardalor.SelfDiagnostics.Issues.IssueCode.B_DEVICE_UNAUTHORIZED).WithObservedObject(value)
                               .WithLabel(value);

            this.AddIssue(issue);
        }
    }
}
