using System;
using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.IpDevices.Commands;

namespace Gardalor.RealTimeFrameProviding
{
    public class RealTimeCameraChannel
    {
        private readonly Dictionary<Guid, Tuple<DataQueue<CoreEvent>, Predicate<CoreEvent>>> _eventQueues =
            new Dictionary<Guid, Tuple<DataQueue<CoreEvent>, Predicate<CoreEvent>>>();

        public RealTimeCameraChannel(ChannelDeviceDef chDef)
        {
            ChDef = chDef;
        }

        public ChannelDeviceDef ChDef { get; }

        public RealTimeChannelState State { get; } = new RealTimeChannelState();

        /// <summary>
        /// Источник кадров живого видео канала; null, если сервер видео канала не отдает.
        /// </summary>
        public IRawFramesProvider RawFramesProvider { get; set; }

        /// <summary>
        /// Приёмник команд устройству канала (например, переключения выходов); null, если сервер их не принимает.
        /// </summary>
        public Action<RawCameraCommand> CommandSink { get; set; }

        /// <summary>
        /// Приёмник звука, передаваемого на динамик устройства канала; null, если устройство звук не принимает.
        /// </summary>
        public Action<RawSoundFrame> SoundSink { get; set; }

        /// <summary>
        /// Приёмник команд PTZ устройству канала; null, если устройство канала PTZ не поддерживает.
        /// </summary>
        public Action<PtzCommand> PtzCommandSink { get; set; }

        public event EventHandler<CoreEventModel> EventReceived;

        /// <summary>
        /// Ответы устройства канала на запросы PTZ (возможности, пресеты, состояние тура).
        /// </summary>
        public event Action<RawChannelEvent> PtzEventReceived;

        public bool SendPtzCommand(PtzCommand command) => Send(PtzCommandSink, command);

        public void OnPtzEvent(RawChannelEvent ptzEvent)
        {
            PtzEventReceived?.Invoke(ptzEvent);
        }

        public bool SendCommand(RawCameraCommand command) => Send(CommandSink, command);

        public bool SendSound(RawSoundFrame soundFrame) => Send(SoundSink, soundFrame);

        private static bool Send<T>(Action<T> sink, T item)
        {
            if (sink == null)
            {
                return false;
            }

            sink(item);
            return true;
        }

        public void OnEventReceived(CoreEventModel coreEventModel)
        {
            EventReceived?.Invoke(this, coreEventModel);
        }
    
        /// <summary>
        /// Новые события канала попадают в очередь подписчика (все или прошедшие фильтр).
        /// </summary>
        public void AttachEventQueue(Guid subscriberId, DataQueue<CoreEvent> queue, Predicate<CoreEvent> filter, ChannelEventTypes eventTypes)
        {
            lock (_eventQueues)
            {
                _eventQueues[subscriberId] = Tuple.Create(queue, filter);
            }
        }

        public void DetachEventQueue(Guid subscriberId)
        {
            lock (_eventQueues)
            {
                _eventQueues.Remove(subscriberId);
            }
        }

        public void OnNewEvent(CoreEvent coreEvent)
        {
            lock (_eventQueues)
            {
                foreach (var subscriber in _eventQueues.Values)
                {
                    if (subscriber.Item2 == null || subscriber.Item2(coreEvent))
                    {
                        subscriber.Item1.Enqueue(coreEvent);
                    }
                }
            }
        }
    }
}
