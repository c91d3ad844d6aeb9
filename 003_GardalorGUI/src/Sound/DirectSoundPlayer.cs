/*
 * Plays PCM sound through one shared DirectSound device, using a looping secondary buffer split
 * into equal portions. After Initialize, Play starts a thread that writes the first portion and
 * starts looping playback. It then refills each portion as soon as its notification event fires,
 * pulling data from the fill callback. SyncStop and AsyncStop halt the buffer and interrupt that
 * thread, and Dispose releases the buffer.
 */
using Gardalor.Sound;
using Gardalor.Util;
using SlimDX;
using SlimDX.DirectSound;
using SlimDX.Multimedia;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Interop;

#nullable disable
namespace Gardalor.GUI.Sound;

public class DirectSoundPlayer : ISoundPlayer
{
  /// <summary>
  /// Shared by all players and left null when no output device exists or setup failed, in which
  /// case Initialize returns false.
  /// </summary>
  private static readonly DirectSound Device;
  private readonly object _getSoundDataThreadFreeLockObj = new object();
  private SecondarySoundBuffer _playBuffer;
  private ThreadWrapper _getSoundDataThread;
  private readonly byte[] _soundDataBuffer;
  private WaitHandle[] _posWaitHandles;
  private readonly Gardalor.Sound.WaveFormat _waveFormat;
  private readonly int _bufferSize;
  private readonly int _bufferCount;
  private readonly BufferFillEventHandler _fillProc;
  private const int DsbvolumeMin = -10000;
  private const int DsbvolumeMax = 0;

  static DirectSoundPlayer()
  {
    try
    {
      if (DirectSound.GetDevices().Count == 0)
        return;
      DirectSoundPlayer.Device = new DirectSound();
      // DirectSound needs a window handle for its cooperative level, so a hidden window is created
      // for that purpose only.
      HwndSource hwndSource = new HwndSource(0, 0, 0, 0, 0, Guid.NewGuid().ToString(), IntPtr.Zero);
      DirectSoundPlayer.Device.SetCooperativeLevel(hwndSource.Handle, CooperativeLevel.Normal);
    }
    catch (Exception ex)
    {
      if (DirectSoundPlayer.Device != null)
      {
        ((ComObject) DirectSoundPlayer.Device).Dispose();
        DirectSoundPlayer.Device = (DirectSound) null;
      }
      ex.ReportError("Error during initialization DirectSound");
    }
  }

  public DirectSoundPlayer(
    Gardalor.Sound.WaveFormat format,
    int bufferSize,
    int bufferCount,
    BufferFillEventHandler fillProc)
  {
    this._waveFormat = format;
    this._bufferSize = bufferSize;
    this._bufferCount = bufferCount;
    this._fillProc = fillProc;
    this._soundDataBuffer = new byte[bufferSize];
  }

  /// <summary>
  /// Frees the DirectSound buffer when Dispose was never called. Exceptions are reported because a
  /// finalizer must not throw.
  /// </summary>
  ~DirectSoundPlayer()
  {
    try
    {
      this.Dispose();
    }
    catch (Exception ex)
    {
      ex.ReportError("Error in ~DirectSoundPl");
    }
  }

  public bool Initialize()
  {
    try
    {
      if (DirectSoundPlayer.Device == null)
        return false;
      // The shared device is locked so that players do not create buffers on it at the same time.
      lock (DirectSoundPlayer.Device)
      {
        SoundBufferDescription description1 = new SoundBufferDescription();
        BufferFlags bufferFlags1 = BufferFlags.ControlVolume | BufferFlags.ControlPositionNotify | BufferFlags.GlobalFocus | BufferFlags.GetCurrentPosition2;
        description1.Flags = bufferFlags1;
        // The buffer holds bufferCount portions of bufferSize bytes each, and every fill writes
        // exactly one portion.
        description1.SizeInBytes = this._bufferSize * this._bufferCount;
        SoundBufferDescription description2 = description1;
        WaveFormatExtensible formatExtensible = new WaveFormatExtensible();
        formatExtensible.FormatTag = WaveFormatTag.Pcm;
        formatExtensible.Channels = (short) this._waveFormat.nChannels;
        formatExtensible.SamplesPerSecond = this._waveFormat.nSamplesPerSec;
        formatExtensible.BitsPerSample = this._waveFormat.wBitsPerSample;
        formatExtensible.BlockAlignment = (short) this._waveFormat.nBlockAlign;
        formatExtensible.AverageBytesPerSecond = (int) this._waveFormat.nAvgBytesPerSec;
        SlimDX.Multimedia.WaveFormat waveFormat = (SlimDX.Multimedia.WaveFormat) formatExtensible;
        description2.Format = waveFormat;
        this._playBuffer = new SecondarySoundBuffer((DirectSound) Device, description2);
        NotificationPosition[] notificationPositions = new NotificationPosition[this._bufferCount];
        this._posWaitHandles = new WaitHandle[notificationPositions.Length];
        for (int index1 = 0; index1 < notificationPositions.Length; ++index1)
        {
          AutoResetEvent waitHandle = new AutoResetEvent(false);
          this._posWaitHandles[index1] = (WaitHandle) waitHandle;
          notificationPositions[index1].Event = (WaitHandle) waitHandle;
          // Notification i sits at the start of portion i+1, and the last one at 0, so event i
          // fires once portion i has finished playing and may be rewritten. With 3 portions of N
          // bytes the offsets are N, 2N and 0.
          int num = index1 + 1 == notificationPositions.Length ? 0 : (index1 + 1) * this._bufferSize;
          notificationPositions[index1].Offset = num;
        }
        ((SoundBuffer) this._playBuffer).SetNotificationPositions(notificationPositions);
      }
    }
    catch (Exception ex)
    {
      ex.ReportError("EBF9AB3F-031F-4B1A-B786-76D39E061916");
      return false;
    }
    return true;
  }

  public Gardalor.Sound.WaveFormat Format => this._waveFormat;

  public int InternalBufferSize => this._bufferSize;

  private void FillBuffer()
  {
    // Pinned so that the fill callback can write through a raw pointer without the garbage
    // collector moving the array.
    GCHandle gcHandle = GCHandle.Alloc((object) this._soundDataBuffer, GCHandleType.Pinned);
    try
    {
      IntPtr pBuffer = gcHandle.AddrOfPinnedObject();
      this._fillProc(pBuffer, this._soundDataBuffer.Length);
    }
    catch (ThreadInterruptedException)
    {
      // Rethrown so that the data thread's loop ends on interruption.
      throw;
    }
    catch (ThreadAbortException)
    {
    }
    catch (Exception)
    {
      ((SoundBuffer) this._playBuffer).Stop();
      throw;
    }
    finally
    {
      gcHandle.Free();
    }
  }

  private void GetSoundDataThread(ThreadArgs threadArgs)
  {
    try
    {
      // The first portion is filled and written before Play starts at position 0, so playback
      // opens with real data.
      this.FillBuffer();
      ((SoundBuffer) this._playBuffer).CurrentPlayPosition = 0;
      ((SoundBuffer) this._playBuffer).Write<byte>(this._soundDataBuffer, 0, LockFlags.None);
      ((SoundBuffer) this._playBuffer).Play(0, PlayFlags.Looping);
      while (threadArgs.IsNotCanceled)
      {
        // The index of the fired event is the portion just played, and its offset is index ×
        // bufferSize.
        int index = WaitHandle.WaitAny(this._posWaitHandles);
        this.FillBuffer();
        ((SoundBuffer) this._playBuffer).Write<byte>(this._soundDataBuffer, index * this._bufferSize, LockFlags.None);
      }
    }
    catch (ThreadInterruptedException)
    {
    }
    catch (ThreadAbortException)
    {
    }
    catch (Exception ex)
    {
      ex.ReportError("86776A2C-B7EE-4646-82B5-BF3FD5DDE610");
    }
  }

  public void Play()
  {
    // The lock guards both the check and the start, so a thread is started only when none is recorded.
    lock (this._getSoundDataThreadFreeLockObj)
    {
      if (this._getSoundDataThread != null)
        return;
      this._getSoundDataThread = ThreadWrapper.Run(new ThreadWorkFunc(this.GetSoundDataThread), "Get sound data thread", ThreadUtils.ThreadMaxStackSize);
    }
  }

  /// <summary>
  /// The buffer is stopped first, then the data thread is interrupted and joined under the lock, so
  /// this call returns only after refilling has ended.
  /// </summary>
  public void SyncStop()
  {
    ((SoundBuffer) this._playBuffer).Stop();
    lock (this._getSoundDataThreadFreeLockObj)
    {
      if (this._getSoundDataThread == null)
        return;
      ThreadWrapper getSoundDataThread = this._getSoundDataThread;
      if (getSoundDataThread != null)
        getSoundDataThread.InterruptAndStop();
      this._getSoundDataThread = (ThreadWrapper) null;
    }
  }

  public void AsyncStop()
  {
    lock (this._getSoundDataThreadFreeLockObj)
    {
      if (this._getSoundDataThread == null)
        return;
    }
    ((SoundBuffer) this._playBuffer).Stop();
    // The wait below ends as soon as the pool work item holds the lock, not when the data thread
    // has stopped. Waiting longer than 15 s throws.
    ManualResetEvent waitForExecutionEvent = new ManualResetEvent(false);
    ThreadPool.QueueUserWorkItem((WaitCallback) (th =>
    {
      try
      {
        lock (this._getSoundDataThreadFreeLockObj)
        {
          waitForExecutionEvent.Set();
          if (this._getSoundDataThread != null)
          {
            ThreadWrapper getSoundDataThread = this._getSoundDataThread;
            if (getSoundDataThread != null)
              getSoundDataThread.InterruptAndStop();
            this._getSoundDataThread = (ThreadWrapper) null;
          }
        }
      }
      catch (Exception ex)
      {
        ex.ReportError(string.Empty);
      }
    }));
    if (!waitForExecutionEvent.WaitOne(15000))
      throw new Exception("Failed asynchronously stop player");
  }

  public int Volume
  {
    set
    {
      if (this._playBuffer == null)
        return;
      // Maps 0..100 logarithmically onto DirectSound's range of -10000..0 hundredths of a decibel.
      // 0 gives log10(1) = 0, so -10000 (silent). 100 gives log10(101) / log10(101) × 10000, so 0
      // (full). 9 gives 1 / 2.004 × 10000 ≈ 4989, so about -5011.
      double num = Math.Log10((double) (value + 1));
      double d = Math.Log10(101.0);
      double a = num * 10000.0 / d;
      double val1 = (double) DirectSoundPlayer.DsbvolumeMin + a;
      ((SoundBuffer) this._playBuffer).Volume = (int) val1;
    }
  }

  /// <summary>
  /// Does nothing when no buffer exists. The finalizer is suppressed only after the buffer has been
  /// released.
  /// </summary>
  public void Dispose()
  {
    try
    {
      if (this._playBuffer == null)
        return;
      this.SyncStop();
      ((ComObject) this._playBuffer).Dispose();
      this._playBuffer = (SecondarySoundBuffer) null;
      if (this._posWaitHandles != null)
      {
        foreach (WaitHandle posWaitHandle in this._posWaitHandles)
          posWaitHandle?.Dispose();
        this._posWaitHandles = (WaitHandle[]) null;
      }
      GC.SuppressFinalize((object) this);
    }
    catch (Exception ex)
    {
      ex.ReportError("05444DE6-1C2B-403C-AF94-47F7789A12B8");
    }
  }
}
