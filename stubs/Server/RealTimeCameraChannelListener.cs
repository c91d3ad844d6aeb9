// Stand-in for the client library's listener of channel events: passes the device events that
// the stand-in's devices raise to the subscribers that registered their type, and to the
// channel's own subscribers (the doorphone log listens there). The devices take the output switch
// commands sent to their channels and keep the output levels, play the sound sent to them, and a
// doorphone tells every client who answered its call and when a client hung up.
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
        private readonly Dictionary<Tuple<Guid, int>, int> _outputLevels = new Dictionary<Tuple<Guid, int>, int>();
        private readonly Dictionary<Guid, List<RawSoundFrame>> _playedSound = new Dictionary<Guid, List<RawSoundFrame>>();

        internal RealTimeCameraChannelListener(IRtChannelsProvider rtChannelsProvider, IEnumerable<Guid> channelIds)
        {
            _rtChannelsProvider = rtChannelsProvider;
            foreach (Guid channelId in channelIds)
            {
                RealTimeCameraChannel channel = rtChannelsProvider.GetRealTimeCameraChannel(channelId);
                if (channel != null)
                {
                    channel.CommandSink = command => ApplyCommand(channelId, command);
                    channel.SoundSink = frame => PlaySound(channelId, frame);
                }
            }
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

        /// <summary>
        /// The level a device's output was last switched to, or null while no command switched it.
        /// </summary>
        public int? GetOutputLevel(Guid channelId, int portId)
        {
            lock (_outputLevels)
                return _outputLevels.TryGetValue(Tuple.Create(channelId, portId), out int level) ? level : (int?)null;
        }

        /// <summary>
        /// The sound frames the channel's device received to play, in the order they came.
        /// </summary>
        public List<RawSoundFrame> GetPlayedSound(Guid channelId)
        {
            lock (_playedSound)
                return _playedSound.TryGetValue(channelId, out List<RawSoundFrame> frames) ? new List<RawSoundFrame>(frames) : new List<RawSoundFrame>();
        }

        private void PlaySound(Guid channelId, RawSoundFrame frame)
        {
            lock (_playedSound)
            {
                if (!_playedSound.TryGetValue(channelId, out List<RawSoundFrame> frames))
                    _playedSound[channelId] = frames = new List<RawSoundFrame>();
                frames.Add(frame);
            }
        }

        private void ApplyCommand(Guid channelId, RawCameraCommand command)
        {
            switch (command)
            {
                case RawSetOutputIOCommand setOutput:
                    lock (_outputLevels)
                        _outputLevels[Tuple.Create(channelId, setOutput.PortID)] = setOutput.Value;
                    break;
                case RawAcceptDoorphoneCallCommand acceptCall:
                    RaiseDeviceEvent(channelId, new DoorphoneCallProcessedEvent { AcceptorId = acceptCall.AcceptorId, EventTime = DateTime.UtcNow });
                    break;
                case RawHangupDoorphoneCallCommand _:
                    RaiseDeviceEvent(channelId, new DeviceDoorphoneEndOfCallEvent());
                    break;
            }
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
