/*
 * Records 16-bit mono PCM from a DirectSound capture device, the default device or one chosen by
 * GUID, and raises SoundCaptured with each half of a looping buffer as it fills. Call Initialize,
 * then Start, then Stop, then Dispose. Capture runs on its own thread, which waits on two
 * notification events placed at the end of each half.
 */
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using SlimDX;
using SlimDX.DirectSound;
using SlimDX.Multimedia;
using System;
using System.Collections.Generic;
using System.Threading;

#nullable disable
namespace Gardalor.GUI.Sound;

public class SoundCapturer : IDisposable
{
  private ThreadWrapper _workThread;
  private DirectSoundCapture _directSoundCapture;
  private CaptureBuffer _captureBuffer;
  private WaitHandle[] _waitHandles;
  private NotificationPosition[] _notifications;
  private WaveFormat _format;
  /// <summary>
  /// At 32000 Hz, 16-bit mono, the buffer holds 32000 bytes, and each half of 16000 bytes carries
  /// 250 ms of audio.
  /// </summary>
  private const int BufferLenghtMs = 500;
  /// <summary>
  /// Two halves let one half be read while the device writes the other.
  /// </summary>
  private const int BufferPortionCount = 2;
  private readonly Guid _deviceId = Guid.Empty;

  public SoundCapturer()
  {
  }

  public SoundCapturer(Guid deviceId) => this._deviceId = deviceId;

  public Guid DeviceId => this._deviceId;

  public bool IsInitialized { get; set; }

  private void CaptureFunc(ThreadArgs threadArgs)
  {
    try
    {
      this._captureBuffer.Start(true);
      // Size of one half, so each raised frame is one portion.
      int sizeInBytes = this._captureBuffer.SizeInBytes / 2;
      byte[] array = new byte[sizeInBytes];
      while (threadArgs.IsNotCanceled)
      {
        // WaitAny returns 0 when the first half has filled and 1 when the second has, and the read
        // offset is that index times the half size, that is 0 or 16000 at 32000 Hz.
        int portionIndex = WaitHandle.WaitAny(this._waitHandles);
        this._captureBuffer.Read<byte>(array, 0, sizeInBytes, sizeInBytes * portionIndex);
        // The read array is reused on every pass, so each frame gets its own copy. The UTC
        // timestamp marks when the data was read, and listeners can use it to measure delay.
        RawPCMFrame rawPCMFrame = new RawPCMFrame(array.CloneArray(), this._format.SamplesPerSecond, (int) this._format.BitsPerSample, (int) this._format.Channels);
        ((RawFrame) rawPCMFrame).TimeStamp = DateTime.UtcNow;
        RawPCMFrame soundFragment = rawPCMFrame;
        // Handler errors are reported here so that one failing subscriber does not end the capture
        // loop.
        try
        {
          EventHandler<EventArg<RawPCMFrame>> soundCaptured = this.SoundCaptured;
          if (soundCaptured != null)
            soundCaptured((object) this, new EventArg<RawPCMFrame>(soundFragment));
        }
        catch (Exception ex)
        {
          ex.ReportError("{6A25C74F-9AA1-426A-BF0F-13731BC9C481}");
        }
      }
    }
    catch (Exception ex)
    {
      ex.ReportError(string.Empty);
    }
  }

  public bool Initialize()
  {
    try
    {
      this._format = new WaveFormat();
      this._format.FormatTag = WaveFormatTag.Pcm;
      this._format.Channels = (short) 1;
      this._format.BitsPerSample = (short) 16;
      this._format.SamplesPerSecond = 32000;
      // One 16-bit sample is 2 bytes, so 32000 samples per second give 64000 bytes per second.
      this._format.BlockAlignment = (short) ((int) this._format.BitsPerSample / 8);
      this._format.AverageBytesPerSecond = this._format.SamplesPerSecond * (int) this._format.BlockAlignment * (int) this._format.Channels;
      WaveFormat format = this._format;
      // 500 ms of audio: 64000 × 500 / 1000 = 32000 bytes.
      CaptureBufferDescription description = new CaptureBufferDescription()
      {
        Format = format,
        BufferBytes = this._format.AverageBytesPerSecond * 500 / 1000,
        WaveMapped = true,
        ControlEffects = false
      };
      // An empty GUID selects the system default capture device.
      this._directSoundCapture = this._deviceId == Guid.Empty ? new DirectSoundCapture() : new DirectSoundCapture(this._deviceId);
      try
      {
        CaptureBuffer captureBuffer = new CaptureBuffer(this._directSoundCapture, description);
        this._captureBuffer = captureBuffer;
      }
      catch (DirectSoundException)
      {
        // When the device rejects 32000 Hz, capture is retried at 8000 Hz with the same sample
        // size and channel count.
        description.Format.SamplesPerSecond = 8000;
        description.Format.AverageBytesPerSecond = 8000 * (int) description.Format.BlockAlignment * (int) description.Format.Channels;
        description.BufferBytes = this._format.AverageBytesPerSecond * 500 / 1000;
        CaptureBuffer captureBuffer = new CaptureBuffer(this._directSoundCapture, description);
        this._captureBuffer = captureBuffer;
      }
      // Notifications sit on the last byte of each half. With 32000 bytes they are at offsets
      // 15999 and 31999.
      int num = this._captureBuffer.SizeInBytes / 2;
      this._notifications = new NotificationPosition[2];
      for (int index = 0; index < 2; ++index)
        this._notifications[index] = new NotificationPosition()
        {
          Offset = num - 1 + num * index,
          Event = (WaitHandle) new AutoResetEvent(false)
        };
      this._captureBuffer.SetNotificationPositions(this._notifications);
      this._waitHandles = new WaitHandle[this._notifications.Length];
      for (int index = 0; index < this._notifications.Length; ++index)
        this._waitHandles[index] = this._notifications[index].Event;
      this.IsInitialized = true;
      return true;
    }
    catch (Exception ex)
    {
      ex.ReportError(string.Empty);
    }
    return false;
  }

  public void Start()
  {
    // Only one capture thread runs at a time, and nothing starts until Initialize has succeeded.
    if (this._workThread != null || !this.IsInitialized)
      return;
    this._workThread = ThreadWrapper.Run(new ThreadWorkFunc(this.CaptureFunc));
  }

  public void Stop()
  {
    if (this._workThread == null || !this.IsInitialized)
      return;
    ThreadWrapper workThread = this._workThread;
    if (workThread != null)
      workThread.InterruptAndStop();
    this._workThread = (ThreadWrapper) null;
    this._captureBuffer.Stop();
  }

  public void Dispose()
  {
    this.Stop();
    if (this._captureBuffer != null)
    {
      this._captureBuffer.Stop();
      ((ComObject) this._captureBuffer).Dispose();
      this._captureBuffer = (CaptureBuffer) null;
    }
    if (this._notifications != null)
    {
      foreach (NotificationPosition notification in this._notifications)
        notification.Event.Close();
      this._notifications = (NotificationPosition[]) null;
    }
    if (this._directSoundCapture != null)
    {
      ((ComObject) this._directSoundCapture).Dispose();
      this._directSoundCapture = (DirectSoundCapture) null;
    }
    // Clearing the event drops every subscriber, so a disposed capturer never calls old handlers.
    this.SoundCaptured = (EventHandler<EventArg<RawPCMFrame>>) null;
  }

  /// <summary>
  /// Errors during enumeration are reported, and the devices listed so far, possibly none, are
  /// returned.
  /// </summary>
  public static IEnumerable<DeviceDescription> GetAvailableDevices()
  {
    List<DeviceDescription> availableDevices = new List<DeviceDescription>();
    try
    {
      foreach (DeviceInformation device in DirectSoundCapture.GetDevices())
      {
        DeviceDescription deviceDescription = new DeviceDescription()
        {
          Description = device.Description,
          DriverGuid = device.DriverGuid
        };
        availableDevices.Add(deviceDescription);
      }
    }
    catch (Exception ex)
    {
      ex.ReportError("{6C02E72D-9F7D-4A21-BC73-DCAF9B78F41A}");
    }
    return (IEnumerable<DeviceDescription>) availableDevices;
  }

  public event EventHandler<EventArg<RawPCMFrame>> SoundCaptured;
}
