using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Gis;
using Gardalor.Gis.States;
using Gardalor.GUI.Gis.UIObjects;

namespace Gardalor.GUI.Gis.StateManager
{
    /// <summary>
    /// Puts the device, input/output and alarm states that come from the server on the plan's
    /// objects, and keeps the alarm of each channel until it is taken for acceptance.
    /// </summary>
    public sealed class ObjectsStateManager
    {
        private readonly IPlanObjects _planObjects;
        private readonly Dictionary<Guid, AlarmInfo> _alarms = new Dictionary<Guid, AlarmInfo>();
        private readonly object _lock = new object();

        public ObjectsStateManager(IPlanObjects planObjects)
        {
            _planObjects = planObjects ?? throw new ArgumentNullException(nameof(planObjects));
        }

        public void ChangeDeviceState(Guid channelId, IoState ioState)
        {
            foreach (var io in _planObjects.ObjectsModels.OfType<IoObjectModel>()
                         .Where(io => io.ChannelId == channelId && io.IoNumber == ioState.IoNumber))
            {
                io.DeviceState = new DeviceState
                                 {
                                     IsConnected = io.DeviceState.IsConnected,
                                     ValueStatus = ioState.ValueStatus
                                 };
            }
        }

        public void ChangeDeviceState(Guid channelId, DeviceState deviceState)
        {
            foreach (var camera in Cameras(channelId))
            {
                camera.DeviceState = deviceState;
            }

            foreach (var io in _planObjects.ObjectsModels.OfType<IoObjectModel>().Where(io => io.ChannelId == channelId))
            {
                io.DeviceState = new DeviceState
                                 {
                                     IsConnected = deviceState.IsConnected,
                                     ValueStatus = io.DeviceState.ValueStatus
                                 };
            }
        }

        public void ChangeNewAlarmState(Guid channelId, AlarmInfo alarmInfo, AlarmStateModel alarmState)
        {
            lock (_lock)
            {
                _alarms[channelId] = alarmInfo;
            }

            foreach (var camera in Cameras(channelId))
            {
                camera.AlarmState = alarmState;
            }
        }

        public void ChangeAlarmState(Guid channelId, AlarmStateModel alarmState)
        {
            lock (_lock)
            {
                _alarms.Remove(channelId);
            }

            foreach (var camera in Cameras(channelId))
            {
                camera.AlarmState = alarmState;
            }
        }

        public AlarmInfo TakeAlarmInfo(Guid channelId)
        {
            lock (_lock)
            {
                AlarmInfo alarmInfo;
                if (!_alarms.TryGetValue(channelId, out alarmInfo))
                {
                    return null;
                }

                _alarms.Remove(channelId);
                return alarmInfo;
            }
        }

        private IEnumerable<CameraObjectModel> Cameras(Guid channelId)
        {
            return _planObjects.ObjectsModels.OfType<CameraObjectModel>().Where(camera => camera.ChannelId == channelId);
        }
    }
}
