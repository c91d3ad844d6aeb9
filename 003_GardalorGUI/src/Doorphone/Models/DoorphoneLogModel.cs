using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI.Doorphone.Models
{
    internal sealed class DoorphoneLogModel : IDisposable
    {
        private readonly List<RealTimeCameraChannel> _channels;

        public DoorphoneLogModel(IRtChannelsProvider rtChannelsProvider, IEnumerable<SecChannel> doorphoneChannels)
        {
            if (rtChannelsProvider == null)
                throw new ArgumentNullException(nameof(rtChannelsProvider));

            _channels = doorphoneChannels
                .Select(channel => rtChannelsProvider.GetRealTimeCameraChannel(channel.Id))
                .Where(channel => channel != null)
                .ToList();

            foreach (RealTimeCameraChannel channel in _channels)
                channel.EventReceived += OnChannelEventReceived;
        }

        public event EventHandler<EventArg<CoreEventModel>> EventReceived;

        public Guid Id { get; } = Guid.NewGuid();

        public void Dispose()
        {
            foreach (RealTimeCameraChannel channel in _channels)
                channel.EventReceived -= OnChannelEventReceived;
            _channels.Clear();
        }

        private void OnChannelEventReceived(object sender, CoreEventModel coreEventModel)
        {
            SystemEventBase rawEvent = coreEventModel.RawEvent;
            if (rawEvent is DeviceDoorphoneCallEvent || rawEvent is DeviceDoorphoneEndOfCallEvent || rawEvent is DoorphoneCallProcessedEvent)
                EventReceived?.Invoke(this, new EventArg<CoreEventModel>(coreEventModel));
        }
    }
}
