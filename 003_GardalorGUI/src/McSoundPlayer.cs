/*
 * Plays sound frames from a SoundQueue through a DirectSound player, or a waveOut player if
 * DirectSound fails. Play detaches any current playback, resets per-stream state and registers
 * OnFirstSoundFrame as the queue's data notification on the captured synchronization context. That
 * callback decodes the first frame, sizes a buffer of about 175 ms, creates or reuses the player
 * and starts it from a 350 ms dispatcher timer. The player then pulls audio through
 * OnBufferDataNeeded, which fills each buffer from a leftover tail frame and newly decoded frames.
 * A format change or a decode failure stops the player and registers OnFirstSoundFrame again, and
 * Detach, under _lockObj, stops the timer and player and clears the queue.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;
using Gardalor.Frames.Sound;
using Gardalor.GUI.Sound;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Sound;

namespace Gardalor.GUI
{
    public class McSoundPlayer : IDisposable
    {
        private readonly IFrameDecodingService _frameDecodingService;
        private ISoundPlayer _player;
        private const int DesiredLengthMs = 175;
        private int _bufferLength;
        private const int CountBuffers = 2;
        /// <summary>
        /// A decoded frame whose bytes did not all fit into the last buffer; _offsetTailFrame is
        /// the index of its first byte not yet copied.
        /// </summary>
        private ImageDecodingResult _tailFrame;
        private int _offsetTailFrame;
        /// <summary>
        /// Volatile because it is read in OnBufferDataNeeded on the player's callback thread while
        /// the UI side sets it.
        /// </summary>
        private volatile bool _paused;
        /// <summary>
        /// Static, so once DirectSound fails to initialize, every instance created afterwards uses
        /// waveOut.
        /// </summary>
        private static bool _directSoundTryFlag = true;
        /// <summary>
        /// The last frame taken for playback, compared with each new frame to detect a change of
        /// encoding or sound parameters.
        /// </summary>
        private RawFrameWrapper _prevFrame;
        /// <summary>
        /// While true, OnBufferDataNeeded returns at once; it starts true so nothing is played
        /// before the first frame is set up.
        /// </summary>
        private volatile bool _flagDisconnected;
        private int _currentVolume;
        private DispatcherTimer _playTimer;
        private readonly SynchronizationContext _synchContext;
        private IDecodingFrameProcessor _syncDecoder;
        private readonly object _lockObj = new object();

        public Guid Id { get; } = Guid.NewGuid();

        public McSoundPlayer(IFrameDecodingService frameDecodingService)
        {
            if (frameDecodingService == null)
            {
                throw new ArgumentNullException("frameDecodingService");
            }
            _flagDisconnected = true;
            _currentVolume = 100;
            // Captured at construction, so queue notifications run on the creating thread's
            // context, normally the UI thread.
            _synchContext = SynchronizationContext.Current;
            _frameDecodingService = frameDecodingService;
        }
        public bool Paused
        {
            get { return _paused; }
            set { _paused = value; }
        }

        private SoundQueue soundQueue = new SoundQueue(24);
        public SoundQueue SoundQueue
        {
            get { return soundQueue; }
        }
        /// <summary>
        /// Player callback that must fill size bytes at data: first from the tail frame, then by
        /// decoding queued frames until the buffer is full or the deadline passes.
        /// </summary>
        private void OnBufferDataNeeded(IntPtr data, int size)
        {
            try
            {
                if (_flagDisconnected) return;

                // Deadline of one buffer length from now; for example with _bufferLength 180 the
                // loop waits at most about 180 ms for frames.
                int maxTimeMs = Environment.TickCount + _bufferLength;

                if (_tailFrame != null)
                {
                    byte[] buffer = _tailFrame.GetData_Raw();
                    int restSize = buffer.Length - _offsetTailFrame;
                    // Example: tail of 4000 bytes at offset 1000 and size 2000 copies bytes
                    // 1000..2999 and keeps the tail with offset 3000.
                    if (size <= restSize)
                    {
                        Marshal.Copy(buffer, _offsetTailFrame, data, size);
                        _offsetTailFrame += size;
                        if (size == restSize) _tailFrame = null;
                        return;
                    }

                    Marshal.Copy(buffer, _offsetTailFrame, data, restSize);
                    data += restSize;
                    size -= restSize;
                    _tailFrame = null;
                }

                while (true)
                {
                    if (_flagDisconnected) break;
                    int restTimeMs = maxTimeMs - Environment.TickCount;
                    // Past the deadline the rest of the buffer is filled with zeros, which plays
                    // as silence.
                    if (restTimeMs < 0)
                    {
                        ZeroMemory(data, size);
                        break;
                    }
                    FrameRef frameRef = soundQueue.Dequeue(restTimeMs);
                    // A timed-out dequeue loops back to the deadline check, which then zero-fills
                    // the remainder.
                    if (frameRef == null) continue;
                    // While paused, frames are still dequeued but thrown away, so the buffer ends
                    // as silence.
                    if (_paused) continue;
                    var rsFrame = frameRef.FrameWrapper.Frame as RawSoundFrame;
                    if (rsFrame == null) continue;
                    if (_prevFrame != null)
                    {
                        // The current player was set up for the previous format, so on a change it
                        // is stopped and setup restarts from OnFirstSoundFrame with the new frame.
                        if (frameRef.FrameWrapper.EncodingFormat != _prevFrame.EncodingFormat ||
                            !rsFrame.IsEqualSoundParameters((RawSoundFrame)_prevFrame.Frame))
                        {
                            _offsetTailFrame = 0;
                            if (_player != null) { lock (_player) { _player.AsyncStop(); } }
                            soundQueue.SetNotifyData(_synchContext, OnFirstSoundFrame, false, true);
                            break;
                        }
                    }
                    _prevFrame = frameRef.FrameWrapper;

                    if (_syncDecoder == null) return;
                    var result = _syncDecoder.DecodeSoundFrame(frameRef);
                    if (result == null)
                    {
                        _offsetTailFrame = 0;
                        if (_player != null) { lock (_player) { _player.AsyncStop(); } }
                        soundQueue.SetNotifyData(_synchContext, OnFirstSoundFrame, false, true);
                        break;
                    }

                    byte[] buf = result.GetData_Raw();
                    int existSize = buf.Length;

                    // When the decoded frame is larger than the space left, its remainder becomes
                    // the tail for the next callback.
                    if (existSize >= size)
                    {
                        Marshal.Copy(buf, 0, data, size);
                        if (size != existSize)
                        {
                            _offsetTailFrame = size;
                            _tailFrame = result;
                        }
                        break;
                    }

                    Marshal.Copy(buf, 0, data, existSize);
                    data += existSize;
                    size -= existSize;
                }
            }
            catch (ThreadInterruptedException)
            {
                throw;
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                ex.TraceMcException();
            }
        }
        /// <summary>
        /// Writes size zero bytes one at a time starting at data.
        /// </summary>
        private unsafe static void ZeroMemory(IntPtr data, int size)
        {
            byte* ptr = (byte*)data;
            while (size != 0) { *ptr++ = 0; --size; }
        }
        /// <summary>
        /// Sets up playback from the first queued frame; with an empty queue it only registers
        /// itself again to wait for data.
        /// </summary>
        private void OnFirstSoundFrame(object state)
        {
            if (!soundQueue.HasData)
            {
                soundQueue.SetNotifyData(_synchContext, OnFirstSoundFrame, false, true);
                return;
            }

            FrameRef firstRef = soundQueue.Dequeue();
            if (firstRef == null) return;

            var rsFirstFrame = firstRef.FrameWrapper.Frame as RawSoundFrame;
            if (rsFirstFrame == null) return;
            if (_player != null) _player.SyncStop();
            if (_syncDecoder != null) _syncDecoder.Dispose();
            // A fresh decoder per stream start; the old one is disposed first.
            _syncDecoder = _frameDecodingService.GetDecodingFrameProcessor(false);

            var result = _syncDecoder.DecodeSoundFrame(firstRef);
            if (result == null)
            {
                soundQueue.SetNotifyData(_synchContext, OnFirstSoundFrame, false, true);
                return;
            }

            int durationMs = (int)result.GetDurationMs();
            // Rounds 175 ms up to whole frames. Example with 20 ms frames: (175+19)/20 = 9, so 180
            // ms; DesiredSize 9, MaxSize 36, and since 36*20 = 720 < 3000, MaxSize becomes 3000/20
            // = 150.
            _bufferLength = (DesiredLengthMs + durationMs - 1) / durationMs * durationMs;
            if (_bufferLength == 0) _bufferLength = durationMs;
            soundQueue.DesiredSize = _bufferLength / durationMs;
            soundQueue.MaxSize = soundQueue.DesiredSize * 4;
            if (soundQueue.MaxSize * durationMs < 3000)
            {
                soundQueue.MaxSize = 3000 / durationMs;
            }

            _prevFrame = firstRef.FrameWrapper;
            int sampleSize = result.Format.wBitsPerSample / 8;
            // Bytes for _bufferLength, rounded down to whole samples; e.g. 32000 bytes/s, 180 ms
            // and 16-bit samples give 5760.
            int internalBufferSize =
                (int)result.Format.nAvgBytesPerSec * _bufferLength / 1000 / sampleSize * sampleSize;

            try
            {
                if (_player != null)
                {
                    // Blocks data callbacks from the old player while it is being replaced or
                    // stopped.
                    _flagDisconnected = true;
                    // The player is reused only when both the wave format and the buffer size
                    // match; otherwise it is disposed and rebuilt.
                    if (!WaveFormat.IsEqualParameters(result.Format, _player.Format) ||
                        internalBufferSize != _player.InternalBufferSize)
                    {
                        _player.Dispose();
                        _player = null;
                    }
                    else _player.SyncStop();
                }

                // The decoded first frame becomes the tail, so it is the first audio the player
                // asks for.
                _tailFrame = result;
                _flagDisconnected = false;
                if (_player == null)
                {
                    if (_directSoundTryFlag)
                    {
                        _player = new DirectSoundPlayer(result.Format, internalBufferSize, CountBuffers, OnBufferDataNeeded);
                        if (!_player.Initialize())
                        {
                            _player.Dispose();
                            _player = null;
                            _directSoundTryFlag = false;
                        }
                    }
                    if (!_directSoundTryFlag)
                    {
                        _player = new WaveOutSoundPlayer(result.Format, internalBufferSize, CountBuffers, OnBufferDataNeeded);
                        if (!_player.Initialize()) return;
                    }
                }
                // Applies the stored volume, because Volume set before the player existed only
                // updated _currentVolume.
                _player.Volume = _currentVolume;

                // Используем таймер для почти синхронного запуска нескольких порций звука воспроизводимых параллельно
                if (_playTimer == null) _playTimer = new DispatcherTimer(
                   TimeSpan.FromMilliseconds(350), SDKCommon.DefaultPluginDispatcherPriority,
                   (snd, args) =>
                   {
                      try
                      {
                         lock (_lockObj)
                         {
                            // A tick that arrives after Detach finds _playTimer null under the
                            // same lock and does not start playback.
                            if (_playTimer != null)
                            {
                               var to = snd as DispatcherTimer;
                               if (to != null) to.Stop();
                               // Drops the frames queued during the 350 ms delay before the player
                               // begins pulling data.
                               SoundQueue.Clear();
                               _player.Play();
                            }
                         }
                      }
                      catch (Exception ex)
                      {
                         ex.TraceMcException();
                      }
                   }, System.Windows.Application.Current != null ? System.Windows.Application.Current.Dispatcher : Dispatcher.CurrentDispatcher);
                _playTimer.Start();
            }
            catch (Exception ex)
            {
                // Rolls back to the disconnected state so later buffer callbacks do nothing.
                Detach(true);
                ex.TraceMcException();
            }
        }
        private void Detach(bool stopAsync)
        {
            lock (_lockObj)
            {
                // Already disconnected means there is nothing to stop, so repeated calls return
                // immediately.
                if (_flagDisconnected) return;

                if (_playTimer != null)
                {
                    _playTimer.Stop();
                    _playTimer = null;
                }
                _flagDisconnected = true;
                SoundQueue.Clear();
                if (_player != null)
                {
                    if (stopAsync) _player.AsyncStop();
                    else _player.SyncStop();
                }
            }
        }
        /// <summary>
        /// Resets per-stream state so a new stream does not continue from the previous tail or
        /// format.
        /// </summary>
        private void InitAndStart()
        {
            _flagDisconnected = false;
            _tailFrame = null;
            _prevFrame = null;
            _offsetTailFrame = 0;
            soundQueue.SetNotifyData(_synchContext, OnFirstSoundFrame, false, true);
        }
        public void Play()
        {
            try
            {
                Detach(true);
                InitAndStart();
            }
            catch (Exception ex)
            {
                ex.TraceMcException();
            }
        }
        /// <summary>
        /// Detach clears the old queue before it is replaced, so its frames are dropped.
        /// </summary>
        public void Play(SoundQueue soundQueue)
        {
            try
            {
                Detach(true);
                this.soundQueue = soundQueue;
                InitAndStart();

            }
            catch (Exception ex)
            {
                ex.TraceMcException("Exception when initializing the player (Channel)");
            }
        }
        /// <summary>
        /// Stop stops the player with AsyncStop, while SyncStop uses the player's SyncStop.
        /// </summary>
        public void Stop()
        {
            Detach(true);
        }
        public void SyncStop()
        {
            Detach(false);
        }

        /// <summary>
        /// After Detach, the player and decoder are disposed and their fields set to null.
        /// </summary>
        public void Dispose()
        {
            Detach(true);
            if (_player != null)
            {
                _player.Dispose();
                _player = null;
            }
            if (_syncDecoder != null)
            {
                _syncDecoder.Dispose();
                _syncDecoder = null;
            }
        }
        public int Volume
        {
            get { return _currentVolume; }
            set
            {
                _currentVolume = value;
                if (_player != null) _player.Volume = value;
            }
        }
    }
}
