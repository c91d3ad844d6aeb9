using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.Archiving.New;
using Gardalor.Frames.Sound;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Получает архив для ячеек архивной сетки: кадр на время, следующий кадр, синхронное воспроизведение
    /// всех каналов по общим часам вперед и назад с заданной скоростью, фрагменты записи за интервал.
    /// Результаты отдает обработчикам ячеек из фонового потока.
    /// </summary>
    public class ArchiveGridReceiver : IDisposable
    {
        private const int PlaybackTickMs = 40;

        private static readonly TimeSpan NearestFrameSearchInterval = TimeSpan.FromMinutes(1);

        private static readonly TimeSpan NextFrameSearchInterval = TimeSpan.FromHours(1);

        private static readonly TimeSpan FragmentGap = TimeSpan.FromSeconds(5);

        private readonly IArchiveProviderCreator _archiveProviderCreator;
        private readonly bool _skipEmptyIntervals;
        private readonly int _maxBufferedFrames;
        private readonly TimeSpan _readPortion;
        private readonly bool _enableArchiveCache;
        private readonly object _sync = new object();
        private readonly Dictionary<int, ReceiverChannel> _channels = new Dictionary<int, ReceiverChannel>();

        private Action<DateTime?> _findByTimeFinished;
        private Action<int> _noFrames;
        private Action _playbackBackward;
        private Action _playbackForward;
        private Action _playbackStopped;
        private Action _waitingStarted;
        private Action _waitingFinished;
        private Action _cacheLoadingStarted;
        private Action _cacheLoadingFinished;

        private CancellationTokenSource _playback;
        private DateTime _positionUtc = DateTime.UtcNow;
        private double _speed = 1;
        private Guid _requestId = Guid.NewGuid();
        private bool _disposed;

        public ArchiveGridReceiver(IArchiveProviderCreator archiveProviderCreator, bool skipEmptyIntervals, int maxBufferedFrames, int readPortionMs, bool enableArchiveCache)
        {
            _archiveProviderCreator = archiveProviderCreator ?? throw new ArgumentNullException(nameof(archiveProviderCreator));
            _skipEmptyIntervals = skipEmptyIntervals;
            _maxBufferedFrames = Math.Max(1, maxBufferedFrames);
            _readPortion = TimeSpan.FromMilliseconds(Math.Max(PlaybackTickMs, readPortionMs));
            _enableArchiveCache = enableArchiveCache;
        }

        /// <summary>
        /// Текущее время воспроизведения (UTC).
        /// </summary>
        public DateTime PositionUtc
        {
            get { lock (_sync) { return _positionUtc; } }
        }

        public bool IsPlaying
        {
            get { lock (_sync) { return _playback != null; } }
        }

        #region Subscriptions

        public void SubscribeFindByTimeFinished(Action<DateTime?> handler) => _findByTimeFinished += handler;

        public void SubscribeNoFrames(Action<int> handler) => _noFrames += handler;

        public void SubscribePlaybackBackward(Action handler) => _playbackBackward += handler;

        public void SubscribePlaybackForward(Action handler) => _playbackForward += handler;

        public void SubscribePlaybackStopped(Action handler) => _playbackStopped += handler;

        public void SubscribeWaitingStarted(Action handler) => _waitingStarted += handler;

        public void UnsubscribeWaitingStarted(Action handler) => _waitingStarted -= handler;

        public void SubscribeWaitingFinished(Action handler) => _waitingFinished += handler;

        public void UnsubscribeWaitingFinished(Action handler) => _waitingFinished -= handler;

        public void SubscribeCacheLoadingStarted(Action handler) => _cacheLoadingStarted += handler;

        public void UnsubscribeCacheLoadingStarted(Action handler) => _cacheLoadingStarted -= handler;

        public void SubscribeCacheLoadingFinished(Action handler) => _cacheLoadingFinished += handler;

        public void UnsubscribeCacheLoadingFinished(Action handler) => _cacheLoadingFinished -= handler;

        #endregion

        /// <summary>
        /// Ставит канал в ячейку: его кадры и фрагменты получают указанные обработчики.
        /// </summary>
        public void PutChannel(
            int placeIndex,
            Guid channelId,
            Action<int, Guid, IFrameWithRequestId> frameHandler,
            Action<int, Guid, DateTime, DateTime, List<VideoFragment>> fragmentsHandler,
            bool isDeviceArchive)
        {
            lock (_sync)
            {
                _channels[placeIndex] = new ReceiverChannel(placeIndex, channelId, frameHandler, fragmentsHandler, isDeviceArchive);
            }
        }

        public void RemoveChannel(int placeIndex)
        {
            lock (_sync)
            {
                _channels.Remove(placeIndex);
            }
        }

        public void SetSpeed(double speed)
        {
            if (speed <= 0)
            {
                return;
            }

            lock (_sync)
            {
                _speed = speed;
            }
        }

        /// <summary>
        /// Ищет во всех каналах кадр на время <paramref name="timeUtc"/> (последний до него, иначе первый после)
        /// и ставит воспроизведение на найденное время.
        /// </summary>
        public Task FindByTime(DateTime timeUtc)
        {
            StopPlayback(false);
            Guid requestId;
            List<ReceiverChannel> channels;
            lock (_sync)
            {
                _requestId = requestId = Guid.NewGuid();
                channels = _channels.Values.ToList();
            }

            return Task.Run(() =>
            {
                DateTime? foundTime = null;
                foreach (ReceiverChannel channel in channels)
                {
                    RawFrame frame = ReadNearestFrame(channel.ChannelId, timeUtc);
                    if (frame == null)
                    {
                        _noFrames?.Invoke(channel.PlaceIndex);
                        continue;
                    }

                    DateTime frameFoundTime = frame.TimeStamp > timeUtc ? frame.TimeStamp : timeUtc;
                    foundTime = foundTime.HasValue && foundTime.Value < frameFoundTime ? foundTime : frameFoundTime;
                    Deliver(channel, frame, requestId);
                }

                DateTime positionUtc = foundTime ?? timeUtc;
                lock (_sync)
                {
                    if (requestId != _requestId)
                    {
                        return;
                    }

                    _positionUtc = positionUtc;
                }

                foreach (ReceiverChannel channel in channels)
                {
                    channel.ResetBuffer(positionUtc, true);
                }

                if (_enableArchiveCache)
                {
                    _cacheLoadingStarted?.Invoke();
                    try
                    {
                        foreach (ReceiverChannel channel in channels)
                        {
                            FillBuffer(channel, positionUtc, true, false);
                        }
                    }
                    finally
                    {
                        _cacheLoadingFinished?.Invoke();
                    }
                }

                _findByTimeFinished?.Invoke(foundTime);
            });
        }

        /// <summary>
        /// Переходит к ближайшему кадру после текущего времени среди всех каналов и показывает в каждом канале
        /// его последний кадр до этого времени.
        /// </summary>
        public Task FindNextFrame()
        {
            StopPlayback(false);
            Guid requestId;
            DateTime fromUtc;
            List<ReceiverChannel> channels;
            lock (_sync)
            {
                _requestId = requestId = Guid.NewGuid();
                fromUtc = _positionUtc;
                channels = _channels.Values.ToList();
            }

            return Task.Run(() =>
            {
                DateTime? nextTime = FindNextFrameTime(channels, fromUtc, true);
                if (!nextTime.HasValue)
                {
                    return;
                }

                foreach (ReceiverChannel channel in channels)
                {
                    RawFrame frame = _archiveProviderCreator.ReadArchiveFrames(channel.ChannelId, fromUtc.AddTicks(1), nextTime.Value.AddTicks(1)).LastOrDefault();
                    channel.ResetBuffer(nextTime.Value, true);
                    if (frame != null)
                    {
                        Deliver(channel, frame, requestId);
                    }
                }

                lock (_sync)
                {
                    if (requestId == _requestId)
                    {
                        _positionUtc = nextTime.Value;
                    }
                }
            });
        }

        /// <summary>
        /// Запускает воспроизведение всех каналов вперед или назад с текущего времени.
        /// </summary>
        public void Play(bool forward, double speed)
        {
            StopPlayback(false);
            SetSpeed(speed);
            var playback = new CancellationTokenSource();
            Guid requestId;
            lock (_sync)
            {
                _playback = playback;
                _requestId = requestId = Guid.NewGuid();
                foreach (ReceiverChannel channel in _channels.Values)
                {
                    if (!channel.IsBufferedFrom(_positionUtc, forward))
                    {
                        channel.ResetBuffer(_positionUtc, forward);
                    }
                }
            }

            if (forward)
            {
                _playbackForward?.Invoke();
            }
            else
            {
                _playbackBackward?.Invoke();
            }

            Task.Factory.StartNew(() => RunPlayback(forward, requestId, playback.Token), TaskCreationOptions.LongRunning);
        }

        public void Stop()
        {
            StopPlayback(true);
        }

        /// <summary>
        /// Запрашивает фрагменты записи всех каналов за интервал (UTC).
        /// </summary>
        public Task RequestFragments(DateTime fromUtc, DateTime toUtc)
        {
            List<ReceiverChannel> channels;
            lock (_sync)
            {
                channels = _channels.Values.ToList();
            }

            return Task.Run(() =>
            {
                foreach (ReceiverChannel channel in channels)
                {
                    List<VideoFragment> fragments;
                    try
                    {
                        fragments = BuildFragments(_archiveProviderCreator.ReadArchiveFrames(channel.ChannelId, fromUtc, toUtc));
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Archive fragments request failed");
                        fragments = null;
                    }

                    channel.FragmentsHandler?.Invoke(channel.PlaceIndex, channel.ChannelId, fromUtc, toUtc, fragments);
                }
            });
        }

        public void Dispose()
        {
            StopPlayback(false);
            lock (_sync)
            {
                _disposed = true;
                _channels.Clear();
            }
        }

        /// <summary>
        /// Собирает непрерывные фрагменты из кадров по возрастанию времени: разрыв больше <see cref="FragmentGap"/> начинает новый фрагмент.
        /// </summary>
        internal static List<VideoFragment> BuildFragments(IEnumerable<RawFrame> frames)
        {
            var fragments = new List<VideoFragment>();
            DateTime? begin = null;
            DateTime end = DateTime.MinValue;
            foreach (RawFrame frame in frames)
            {
                if (begin.HasValue && frame.TimeStamp - end <= FragmentGap)
                {
                    end = frame.TimeStamp;
                    continue;
                }

                if (begin.HasValue)
                {
                    fragments.Add(CreateFragment(begin.Value, end));
                }

                begin = end = frame.TimeStamp;
            }

            if (begin.HasValue)
            {
                fragments.Add(CreateFragment(begin.Value, end));
            }

            return fragments;
        }

        private static VideoFragment CreateFragment(DateTime beginUtc, DateTime endUtc)
        {
            return new VideoFragment
            {
                begLink = new FrameLink { timestmp = beginUtc },
                endLink = new FrameLink { timestmp = endUtc },
                FragmentType = FragmentTypes.Normal
            };
        }

        private RawFrame ReadNearestFrame(Guid channelId, DateTime timeUtc)
        {
            return _archiveProviderCreator.ReadArchiveFrames(channelId, timeUtc - NearestFrameSearchInterval, timeUtc.AddTicks(1)).LastOrDefault()
                   ?? _archiveProviderCreator.ReadArchiveFrames(channelId, timeUtc, timeUtc + NearestFrameSearchInterval).FirstOrDefault();
        }

        private DateTime? FindNextFrameTime(IEnumerable<ReceiverChannel> channels, DateTime fromUtc, bool forward)
        {
            DateTime? result = null;
            foreach (ReceiverChannel channel in channels)
            {
                RawFrame frame = forward
                    ? _archiveProviderCreator.ReadArchiveFrames(channel.ChannelId, fromUtc.AddTicks(1), fromUtc + NextFrameSearchInterval).FirstOrDefault()
                    : _archiveProviderCreator.ReadArchiveFrames(channel.ChannelId, fromUtc - NextFrameSearchInterval, fromUtc).LastOrDefault();
                if (frame == null)
                {
                    continue;
                }

                if (!result.HasValue || (forward ? frame.TimeStamp < result.Value : frame.TimeStamp > result.Value))
                {
                    result = frame.TimeStamp;
                }
            }

            return result;
        }

        private void RunPlayback(bool forward, Guid requestId, CancellationToken token)
        {
            var stopwatch = Stopwatch.StartNew();
            DateTime clock = PositionUtc;
            while (!token.WaitHandle.WaitOne(PlaybackTickMs))
            {
                double speed;
                List<ReceiverChannel> channels;
                lock (_sync)
                {
                    speed = _speed;
                    channels = _channels.Values.Where(channel => forward || !channel.IsDeviceArchive).ToList();
                }

                TimeSpan step = TimeSpan.FromTicks((long)(stopwatch.Elapsed.Ticks * speed));
                stopwatch.Restart();
                DateTime newClock = forward ? clock + step : clock - step;
                if (forward && newClock > DateTime.UtcNow)
                {
                    StopPlayback(true, token);
                    return;
                }

                bool anyFrameAhead = false;
                foreach (ReceiverChannel channel in channels)
                {
                    anyFrameAhead |= FillBuffer(channel, newClock, forward, true);
                    RawFrame frame = channel.TakeUntil(newClock, forward);
                    if (frame != null && !token.IsCancellationRequested)
                    {
                        Deliver(channel, frame, requestId);
                    }
                }

                if (_skipEmptyIntervals && !anyFrameAhead && channels.Count > 0)
                {
                    DateTime? nextTime = FindNextFrameTime(channels, newClock, forward);
                    if (nextTime.HasValue)
                    {
                        newClock = nextTime.Value;
                        foreach (ReceiverChannel channel in channels)
                        {
                            channel.ResetBuffer(newClock, forward);
                        }
                    }
                }

                clock = newClock;
                lock (_sync)
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    _positionUtc = clock;
                }
            }
        }

        /// <summary>
        /// Дочитывает буфер канала так, чтобы он покрывал время <paramref name="untilUtc"/> и еще одну порцию впереди.
        /// Возвращает, есть ли в буфере кадры.
        /// </summary>
        private bool FillBuffer(ReceiverChannel channel, DateTime untilUtc, bool forward, bool raiseWaiting)
        {
            if (forward ? channel.BufferedUntil > untilUtc : channel.BufferedUntil < untilUtc)
            {
                return channel.HasBufferedFrames;
            }

            if (raiseWaiting)
            {
                _waitingStarted?.Invoke();
            }

            try
            {
                DateTime from = channel.BufferedUntil;
                DateTime to = forward ? untilUtc + _readPortion : untilUtc - _readPortion;
                List<RawFrame> frames = forward
                    ? _archiveProviderCreator.ReadArchiveFrames(channel.ChannelId, from, to).Take(_maxBufferedFrames).ToList()
                    : _archiveProviderCreator.ReadArchiveFrames(channel.ChannelId, to, from).Reverse().Take(_maxBufferedFrames).ToList();
                DateTime bufferedUntil = frames.Count == _maxBufferedFrames ? frames.Last().TimeStamp.AddTicks(forward ? 1 : 0) : to;
                channel.AddFrames(frames, bufferedUntil);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Archive frames reading failed");
            }
            finally
            {
                if (raiseWaiting)
                {
                    _waitingFinished?.Invoke();
                }
            }

            return channel.HasBufferedFrames;
        }

        private void Deliver(ReceiverChannel channel, RawFrame frame, Guid requestId)
        {
            lock (_sync)
            {
                if (_disposed || requestId != _requestId)
                {
                    return;
                }
            }

            var frameWithRequestId = new FrameWithRequestId { reqId = requestId, frame = new FrameRef(new RawFrameWrapper(frame)) };
            channel.FrameHandler?.Invoke(channel.PlaceIndex, channel.ChannelId, frameWithRequestId);
        }

        private void StopPlayback(bool raiseStopped, CancellationToken? ownToken = null)
        {
            CancellationTokenSource playback;
            lock (_sync)
            {
                playback = _playback;
                if (playback == null || (ownToken.HasValue && playback.Token != ownToken.Value))
                {
                    return;
                }

                _playback = null;
                _requestId = Guid.NewGuid();
            }

            playback.Cancel();
            if (raiseStopped)
            {
                _playbackStopped?.Invoke();
            }
        }

        private class ReceiverChannel
        {
            private readonly Queue<RawFrame> _buffer = new Queue<RawFrame>();
            private DateTime? _bufferStart;
            private bool _bufferForward;

            public ReceiverChannel(int placeIndex, Guid channelId, Action<int, Guid, IFrameWithRequestId> frameHandler,
                Action<int, Guid, DateTime, DateTime, List<VideoFragment>> fragmentsHandler, bool isDeviceArchive)
            {
                PlaceIndex = placeIndex;
                ChannelId = channelId;
                FrameHandler = frameHandler;
                FragmentsHandler = fragmentsHandler;
                IsDeviceArchive = isDeviceArchive;
            }

            public int PlaceIndex { get; }

            public Guid ChannelId { get; }

            public Action<int, Guid, IFrameWithRequestId> FrameHandler { get; }

            public Action<int, Guid, DateTime, DateTime, List<VideoFragment>> FragmentsHandler { get; }

            public bool IsDeviceArchive { get; }

            /// <summary>
            /// Время, до которого (в направлении воспроизведения) архив уже прочитан в буфер.
            /// </summary>
            public DateTime BufferedUntil { get; private set; }

            public bool HasBufferedFrames => _buffer.Count > 0;

            /// <summary>
            /// Начинает буфер заново с времени <paramref name="positionUtc"/> (кадр на это время уже показан).
            /// </summary>
            public void ResetBuffer(DateTime positionUtc, bool forward)
            {
                lock (_buffer)
                {
                    _buffer.Clear();
                    _bufferStart = positionUtc;
                    _bufferForward = forward;
                    BufferedUntil = forward ? positionUtc.AddTicks(1) : positionUtc;
                }
            }

            /// <summary>
            /// Буфер начат с этого времени в этом направлении и еще не тронут воспроизведением.
            /// </summary>
            public bool IsBufferedFrom(DateTime positionUtc, bool forward)
            {
                lock (_buffer)
                {
                    return _bufferStart == positionUtc && _bufferForward == forward;
                }
            }

            public void AddFrames(IEnumerable<RawFrame> frames, DateTime bufferedUntil)
            {
                lock (_buffer)
                {
                    foreach (RawFrame frame in frames)
                    {
                        _buffer.Enqueue(frame);
                    }

                    BufferedUntil = bufferedUntil;
                }
            }

            /// <summary>
            /// Забирает из буфера кадры, чье время уже наступило, и возвращает последний из них.
            /// </summary>
            public RawFrame TakeUntil(DateTime clockUtc, bool forward)
            {
                lock (_buffer)
                {
                    RawFrame last = null;
                    while (_buffer.Count > 0 && (forward ? _buffer.Peek().TimeStamp <= clockUtc : _buffer.Peek().TimeStamp >= clockUtc))
                    {
                        last = _buffer.Dequeue();
                    }

                    if (last != null)
                    {
                        _bufferStart = null;
                    }

                    return last;
                }
            }
        }
    }
}
