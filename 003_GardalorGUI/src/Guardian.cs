using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Threading;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Охрана каналов: события охраняемых каналов, которые по умолчанию тревожные, становятся тревогами,
    /// уходят в сетки, а не показанные ни одной сеткой попадают в лог пропущенных тревог.
    /// </summary>
    internal class Guardian : IGuardian
    {
        private readonly object _locker = new object();

        private readonly IGridsController _gridsController;
        private readonly IChannelsConfigReader _channelsConfigReader;
        private readonly IRtChannelsProvider _rtChannelsProvider;
        private readonly bool _shouldShowAlarmNotification;
        private readonly bool _autoAccept;
        private readonly int _closeAfterSecs;
        private readonly bool _showMonitoringAlarmCell;
        private readonly SynchronizationContext _uiContext = SynchronizationContext.Current ?? new SynchronizationContext();

        private readonly HashSet<Guid> _guardChannels = new HashSet<Guid>();
        private readonly List<Timer> _autoAcceptTimers = new List<Timer>();
        private readonly Dictionary<Guid, AlarmInfo> _alarms = new Dictionary<Guid, AlarmInfo>();
        private readonly Guid _subscriberId = Guid.NewGuid();
        private readonly DataQueue<CoreEvent> _channelEvents = new DataQueue<CoreEvent>(1000);

        private IMonitoringGrid _monitoringGrid;
        private IAlarmGrid _alarmGrid;
        private MissedAlarmController _missedAlarmController;
        private SoundPlayer _alarmSoundPlayer;

        public event EventHandler<AlarmInfo> IncomingAlarmEvent;
        public event EventHandler<EventArg<Guid>> ChannelAdded;
        public event EventHandler<EventArg<Guid>> ChannelRemoved;

        public Guardian(IGridsController gridsController,
            IChannelsConfigReader channelsConfigReader,
            IRtChannelsProvider rtChannelsProvider,
            bool shouldShowAlarmNotification,
            bool autoAccept,
            int closeAfterSecs,
            bool showMonitoringAlarmCell,
            IToStringConverter toStringConverter)
        {
            _gridsController = gridsController;
            _channelsConfigReader = channelsConfigReader;
            _rtChannelsProvider = rtChannelsProvider;
            _shouldShowAlarmNotification = shouldShowAlarmNotification;
            _autoAccept = autoAccept;
            _closeAfterSecs = closeAfterSecs;
            _showMonitoringAlarmCell = showMonitoringAlarmCell;
            _channelEvents.SetNotifyData(SynchronizationContext.Current, state => ProcessChannelEvents(), false);
        }

        public event Action<CoreEvent> ChannelEventReceived;

        public IReadOnlyCollection<Guid> GuardChannels
        {
            get
            {
                lock (_locker)
                {
                    return _guardChannels.ToList();
                }
            }
        }

        internal IReadOnlyCollection<AlarmInfo> Alarms
        {
            get
            {
                lock (_locker)
                {
                    return _alarms.Values.ToList();
                }
            }
        }

        public void SetGrids(IMonitoringGrid monitoringGrid, IAlarmGrid alarmGrid)
        {
            _monitoringGrid = monitoringGrid;
            _alarmGrid = alarmGrid;
            foreach (Guid channelId in GuardChannels)
            {
                _monitoringGrid?.ShowGuardIndicator(channelId, true);
            }
        }

        public void SetMissedAlarmLog(MissedAlarmController missedAlarmController)
        {
            _missedAlarmController = missedAlarmController;
        }

        public void SetAlarmSound(string alarmSoundFilePath)
        {
            _alarmSoundPlayer = new SoundPlayer(alarmSoundFilePath);
        }

        /// <summary>
        /// Ставит под охрану ровно эти каналы (из тех, что есть в конфигурации).
        /// </summary>
        public void SetGuardChannels(List<Guid> guardChannels, bool needGenerateEvent = true)
        {
            HashSet<Guid> configured = new HashSet<Guid>(_channelsConfigReader.GetAllConfigs().Select(c => c.ChDef.Id));
            List<Guid> added;
            List<Guid> removed;
            lock (_locker)
            {
                var newChannels = new HashSet<Guid>(guardChannels.Where(configured.Contains));
                added = newChannels.Where(id => !_guardChannels.Contains(id)).ToList();
                removed = _guardChannels.Where(id => !newChannels.Contains(id)).ToList();
                _guardChannels.Clear();
                _guardChannels.UnionWith(newChannels);
            }

            foreach (Guid channelId in added)
            {
                _rtChannelsProvider.GetRealTimeCameraChannel(channelId)?.AttachEventQueue(_subscriberId, _channelEvents, null, ChannelEventTypes.NewEvent);
                _monitoringGrid?.ShowGuardIndicator(channelId, true);
                if (needGenerateEvent)
                {
                    ChannelAdded?.Invoke(this, new EventArg<Guid>(channelId));
                }
            }

            foreach (Guid channelId in removed)
            {
                _rtChannelsProvider.GetRealTimeCameraChannel(channelId)?.DetachEventQueue(_subscriberId);
                _monitoringGrid?.ShowGuardIndicator(channelId, false);
                if (needGenerateEvent)
                {
                    ChannelRemoved?.Invoke(this, new EventArg<Guid>(channelId));
                }
            }
        }

        /// <summary>
        /// Событие канала под охраной, тревожное по умолчанию, поднимает тревогу.
        /// </summary>
        public void ProcessEvent(CoreEvent coreEvent)
        {
            if (coreEvent?.RawEvent == null || !IsAlarmEvent(coreEvent.RawEvent))
            {
                return;
            }

            lock (_locker)
            {
                if (!_guardChannels.Contains(coreEvent.ChannelId))
                {
                    return;
                }
            }

            if (!_rtChannelsProvider.IsRealTimeCameraChannelExist(coreEvent.ChannelId))
            {
                return;
            }

            var alarmInfo = new AlarmInfo(coreEvent.ChannelId, coreEvent, coreEvent.RawEvent.GetType().Name, true);
            RaiseAlarm(alarmInfo);
        }

        public void AcceptAlarm(AlarmInfo alarmInfo)
        {
            lock (_locker)
            {
                _alarms.Remove(alarmInfo.ChannelId);
            }
            _monitoringGrid?.AcceptAlarmInfoForGuardian(alarmInfo);
            _alarmGrid?.AcceptAlarmInfoForGuardian(alarmInfo);
            _alarmSoundPlayer?.Stop();
        }

        public void AcceptAlarms()
        {
            foreach (AlarmInfo alarmInfo in Alarms)
            {
                AcceptAlarm(alarmInfo);
            }
        }

        private void RaiseAlarm(AlarmInfo alarmInfo)
        {
            lock (_locker)
            {
                _alarms[alarmInfo.ChannelId] = alarmInfo;
            }
            bool shouldAddToLostAlarmLog = false;
            bool shown = _monitoringGrid != null && _monitoringGrid.ProcessAlarmInfoForGuardian(alarmInfo, ref shouldAddToLostAlarmLog);

            if (_alarmGrid != null)
            {
                bool isNewAlarm;
                _alarmGrid.ProcessAlarmInfo(alarmInfo, out isNewAlarm);
                shown = true;
            }

            if (!shown && _showMonitoringAlarmCell && _gridsController != null)
            {
                int alarmPlacedIndex;
                shown = _gridsController.TryPlaceMonitoringAlarmCell(alarmInfo.CoreEvent, alarmInfo, out alarmPlacedIndex);
            }

            if (!shown && (shouldAddToLostAlarmLog || _monitoringGrid == null))
            {
                _missedAlarmController?.AddAlarm(alarmInfo);
            }

            if (_shouldShowAlarmNotification)
            {
                _alarmSoundPlayer?.Play();
            }

            IncomingAlarmEvent?.Invoke(this, alarmInfo);

            if (_autoAccept && _closeAfterSecs > 0)
            {
                StartAutoAccept(alarmInfo);
            }
        }

        private void StartAutoAccept(AlarmInfo alarmInfo)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                lock (_locker)
                {
                    _autoAcceptTimers.Remove(timer);
                }
                timer.Dispose();
                _uiContext.Post(state => AcceptAlarm(alarmInfo), null);
            });
            lock (_locker)
            {
                _autoAcceptTimers.Add(timer);
            }
            timer.Change(TimeSpan.FromSeconds(_closeAfterSecs), Timeout.InfiniteTimeSpan);
        }

        private void ProcessChannelEvents()
        {
            CoreEvent coreEvent;
            while ((coreEvent = _channelEvents.Dequeue()) != null)
            {
                ChannelEventReceived?.Invoke(coreEvent);
            }
        }

        private static bool IsAlarmEvent(RawEvent rawEvent)
        {
            return rawEvent.GetType().GetCustomAttribute<EventGeneratesAlarmByDefaultAttribute>(true) != null;
        }

        public void Dispose()
        {
            foreach (Guid channelId in GuardChannels)
            {
                _rtChannelsProvider.GetRealTimeCameraChannel(channelId)?.DetachEventQueue(_subscriberId);
            }
            lock (_locker)
            {
                foreach (Timer timer in _autoAcceptTimers)
                {
                    timer.Dispose();
                }
                _autoAcceptTimers.Clear();
            }
            _alarmSoundPlayer?.Dispose();
            IncomingAlarmEvent = null;
            ChannelAdded = null;
            ChannelRemoved = null;
        }
    }
}
