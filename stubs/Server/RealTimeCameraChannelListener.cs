// Stand-in for the client library's listener of channel events: passes the device events that
// the stand-in's devices raise to the subscribers that registered their type, and to the
// channel's own subscribers (the doorphone log listens there).
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Server
{
    public class RealTimeCameraChannelListener : IRealTimeCameraChannelListener
    {
        private readonly HashSet<Type> _registeredTypes = new HashSet<Type>();
        private readonly IRtChannelsProvider _rtChannelsProvider;

        internal RealTimeCameraChannelListener(IRtChannelsProvider rtChannelsProvider)
        {
            _rtChannelsProvider = rtChannelsProvider;
        }

        public event EventHandler<CoreEventModel> ChannelEventHappend;

        public void Register<T>() where T : SystemEventBase
        {
            lock (_registeredTypes)
                _registeredTypes.Add(typeof(T));
        }

        /// <summary>
        /// A device of the channel reports an event (connection, authorization, doorphone call); its main
        /// stream takes the state the event tells.
        /// </summary>
        public void RaiseDeviceEvent(Guid channelId, SystemEventBase deviceEvent)
        {
            RealTimeCameraChannel channel = _rtChannelsProvider.GetRealTimeCameraChannel(channelId);
            if (channel == null)
                throw new ArgumentException($"No channel {channelId} in the configuration.", nameof(channelId));

            StreamState? state = GetStreamState(deviceEvent);
            if (state.HasValue)
                channel.State.SetStreamState(StreamTypes.MainStream.ToVideoChannelStreamType(), state.Value);

            var coreEventModel = new CoreEventModel(channelId, deviceEvent);
            channel.OnEventReceived(coreEventModel);

            lock (_registeredTypes)
            {
                if (!_registeredTypes.Contains(deviceEvent.GetType()))
                    return;
            }

            ChannelEventHappend?.Invoke(this, coreEventModel);
        }

        private static StreamState? GetStreamState(SystemEventBase deviceEvent)
        {
            switch (deviceEvent)
            {
                case DeviceEstablishedDataConnectionEvent _:
                    return StreamState.Active;
                case DeviceNoDataConnectionEvent _:
                case DeviceContiniousNoConnectionEvent _:
                    return StreamState.NoConnection;
                case NoInfoChannelConnection _:
                    return StreamState.WaitingToConnectToServer;
                default:
                    return null;
            }
        }
    }
}
