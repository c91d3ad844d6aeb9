using System;
using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.Gis;
using Gardalor.Gis.States;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI.Gis.StateManager
{
    public sealed class EventsManager : IDisposable
    {
        private readonly IRtChannelsProvider _rtChannelsProvider;
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly HashSet<ICamAndRecorderModel> _cameras = new HashSet<ICamAndRecorderModel>();
        private readonly HashSet<IIoDeviceModel> _ios = new HashSet<IIoDeviceModel>();
        private readonly Dictionary<Guid, RealTimeCameraChannel> _channels = new Dictionary<Guid, RealTimeCameraChannel>();
        private readonly Dictionary<Tuple<Guid, int>, IoStatus> _outputStates = new Dictionary<Tuple<Guid, int>, IoStatus>();

        public EventsManager(IRtChannelsProvider rtChannelsProvider, ICommonConfigReader commonConfigReader)
        {
            _rtChannelsProvider = rtChannelsProvider ?? throw new ArgumentNullException(nameof(rtChannelsProvider));
            _commonConfigReader = commonConfigReader;
        }

        public event EventHandler<DeviceStateEvent> IncomingDeviceEvent;

        public event EventHandler<IoStateEvent> IncomingIoEvent;

        public event EventHandler<AlarmStateEvent> IncomingAcceptedAlarmEvent;

        public IReadOnlyCollection<ICamAndRecorderModel> SubscribedCameras => _cameras;

        public IReadOnlyCollection<IIoDeviceModel> SubscribedIos => _ios;

        public void Subscribe(ICamAndRecorderModel camera)
        {
            _cameras.Add(camera);
            ListenChannel(camera.ChannelId);
        }

        public void Subscribe(IIoDeviceModel ioModel)
        {
            _ios.Add(ioModel);
            ListenChannel(ioModel.ChannelId);
        }

        public void Send(Guid channelId, IoStatus ioStatus, int ioNumber)
        {
            var channel = _rtChannelsProvider.GetRealTimeCameraChannel(channelId);
            if (channel != null && channel.SendCommand(new RawSetOutputIOCommand(ioNumber, ioStatus == IoStatus.IoHigh ? 1 : 0)))
            {
                _outputStates[Tuple.Create(channelId, ioNumber)] = ioStatus;
                IncomingIoEvent?.Invoke(this, new IoStateEvent { ChannelId = channelId, IoState = new IoState { IoNumber = ioNumber, ValueStatus = ioStatus } });
            }
        }

        /// <summary>
        /// Сообщает подписанным датчикам и реле последние состояния выходов, которые им задал клиент.
        /// </summary>
        public void UpdateOutputStates()
        {
            foreach (var io in _ios)
            {
                if (_outputStates.TryGetValue(Tuple.Create(io.ChannelId, io.IoNumber), out IoStatus ioStatus))
                {
                    IncomingIoEvent?.Invoke(this, new IoStateEvent { ChannelId = io.ChannelId, IoState = new IoState { IoNumber = io.IoNumber, ValueStatus = ioStatus } });
                }
            }
        }

        public void Dispose()
        {
            foreach (var channel in _channels.Values)
            {
                channel.EventReceived -= OnChannelEventReceived;
            }

            _channels.Clear();
            _cameras.Clear();
            _ios.Clear();
        }

        private void ListenChannel(Guid channelId)
        {
            if (_channels.ContainsKey(channelId))
            {
                return;
            }

            var channel = _rtChannelsProvider.GetRealTimeCameraChannel(channelId);
            if (channel == null)
            {
                return;
            }

            channel.EventReceived += OnChannelEventReceived;
            _channels.Add(channelId, channel);
        }

        private void OnChannelEventReceived(object sender, CoreEventModel coreEvent)
        {
            bool isConnected;
            if (coreEvent.RawEvent is DeviceEstablishedDataConnectionEvent)
            {
                isConnected = true;
            }
            else if (coreEvent.RawEvent is DeviceNoDataConnectionEvent || coreEvent.RawEvent is DeviceContiniousNoConnectionEvent)
            {
                isConnected = false;
            }
            else
            {
                return;
            }

            IncomingDeviceEvent?.Invoke(this, new DeviceStateEvent
                                              {
                                                  ChannelId = coreEvent.ChannelId,
                                                  DeviceState = new DeviceState { IsConnected = isConnected }
                                              });
        }
    }
}
