/*
 * Streams microphone audio to one camera channel per transmitter instance, with one shared
 * SoundCapturer serving every channel. Call CreateOutputSoundTransmitter, then Reintialize to pick
 * the channel's codec, then StartTransmitSound and StopTransmitSound in pairs. Reintialize may
 * leave a dynamic codec in place while a background task fetches the real codec from the camera or
 * the server. Captured PCM fragments reach the encode thread through _soundQueue. That thread
 * encodes them and sends the frames to the real-time channel. Static dictionaries hold per-channel
 * transmitters, subscriber counts and fetched codecs, so this state is shared by every instance.
 */
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.OutputSound;
using OutputSoundCodec = Gardalor.OutputSound.OutputSoundCodec;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Sound;
using Gardalor.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;


#nullable disable
namespace Gardalor.GUI.Sound;

public class OutputSoundTransmitter
{
  /// <summary>
  /// Resolved codecs keyed by camera IP. Entries are added only when the fetching instance had
  /// caching enabled, and later Reintialize calls for that IP read them instead of fetching again.
  /// </summary>
  private static readonly Dictionary<string, OutputSoundCodec> DynamicOutputCodecsMapCache = new Dictionary<string, OutputSoundCodec>();
  /// <summary>
  /// Codec fetch tasks still running, keyed by camera IP, so a second Reintialize for the same IP
  /// does not start a duplicate fetch. The task's finally block always removes its entry.
  /// </summary>
  private static readonly Dictionary<string, Task> DynamicOutputCodecsGetters = new Dictionary<string, Task>();
  private static SoundCapturer _soundCapturer;
  private readonly FrameDecodingService _frameDecodingService;
  private readonly IServerForChannelResolver _serverForChannelResolver;
  private readonly IRtChannelsProvider _rtChannelsProvider;
  /// <summary>
  /// Hands PCM fragments from the capturer's event thread to this instance's encode thread.
  /// </summary>
  private readonly DataQueue<RawPCMFrame> _soundQueue = new DataQueue<RawPCMFrame>(1, false, false);
  private volatile bool _soundEncodeTerminate;
  private volatile OutputSoundCodec _soundCapturerCodec;
  /// <summary>
  /// Number of StartTransmitSound calls per channel that are not yet matched by StopTransmitSound.
  /// The shared capturer is kept while any channel's count is nonzero.
  /// </summary>
  private static readonly Dictionary<Guid, int> CountOfChannelsOutputSoundSubscribers = new Dictionary<Guid, int>();
  private Guid _channelId;
  private static readonly Dictionary<Guid, OutputSoundTransmitter> ChannelsOutputSoundTransmitters = new Dictionary<Guid, OutputSoundTransmitter>();
  private RealTimeCameraChannel _rtChannel;
  private ThreadWrapper _soundEncodeThread;
  private string _dynamicOutputCodecsCameraHash;
  private bool _useCaching;

  private OutputSoundTransmitter(FrameDecodingService frameDecodingService, IServerForChannelResolver serverForChannelResolver, IRtChannelsProvider rtChannelsProvider)
  {
    if (frameDecodingService == null)
      throw new ArgumentNullException(nameof (frameDecodingService));
    if (serverForChannelResolver == null)
      throw new ArgumentNullException(nameof (serverForChannelResolver));
    if (rtChannelsProvider == null)
      throw new ArgumentNullException(nameof (rtChannelsProvider));
    this._frameDecodingService = frameDecodingService;
    this._serverForChannelResolver = serverForChannelResolver;
    this._rtChannelsProvider = rtChannelsProvider;
  }

  /// <summary>
  /// Returns the existing transmitter when the channel already has one. In that case the
  /// dependencies passed in are ignored and only the first call's dependencies are kept.
  /// </summary>
  public static OutputSoundTransmitter CreateOutputSoundTransmitter(
    Guid channelId,
    FrameDecodingService frameDecodingService,
    IServerForChannelResolver serverForChannelResolver,
    IRtChannelsProvider rtChannelsProvider)
  {
    if (OutputSoundTransmitter.ChannelsOutputSoundTransmitters.ContainsKey(channelId))
      return OutputSoundTransmitter.ChannelsOutputSoundTransmitters[channelId];
    OutputSoundTransmitter soundTransmitter = new OutputSoundTransmitter(frameDecodingService, serverForChannelResolver, rtChannelsProvider);
    OutputSoundTransmitter.ChannelsOutputSoundTransmitters.Add(channelId, soundTransmitter);
    return OutputSoundTransmitter.ChannelsOutputSoundTransmitters[channelId];
  }

  /// <summary>
  /// A codec that is not dynamic is used at once. A dynamic codec is replaced from the cache, or a
  /// fetch task is started for it. If a fetch for the same IP is already running, the method
  /// returns and this instance's codec stays dynamic until a later call finds a cached value.
  /// </summary>
  public void Reintialize(
    SecChannel chDef,
    RealTimeCameraChannel rtChannel = null,
    bool useSoundCodecCaching = true,
    bool useAsyncReinitialization = true)
  {
    this._channelId = chDef.Id;
    this._useCaching = useSoundCodecCaching;
    this._rtChannel = rtChannel ?? this._rtChannelsProvider.GetRealTimeCameraChannel(this._channelId);
    this._soundCapturerCodec = ((IChannelDescription) chDef).GetSupportedOutputSoundCodec();
    if (!(this._soundCapturerCodec is DynamicOutputSoundCodec))
      return;
    this._dynamicOutputCodecsCameraHash = chDef.Ip;
    OutputSoundCodec outputSoundCodec;
    bool codecCached;
    lock (OutputSoundTransmitter.DynamicOutputCodecsMapCache)
    {
      codecCached = OutputSoundTransmitter.DynamicOutputCodecsMapCache.TryGetValue(this._dynamicOutputCodecsCameraHash, out outputSoundCodec);
      // Assigned inside the lock so that a concurrent cache Add cannot be seen half-done.
      if (codecCached)
        this._soundCapturerCodec = outputSoundCodec;
    }
    if (codecCached)
      return;
    lock (OutputSoundTransmitter.DynamicOutputCodecsGetters)
    {
      if (OutputSoundTransmitter.DynamicOutputCodecsGetters.ContainsKey(this._dynamicOutputCodecsCameraHash))
        return;
    }
    // The task is created unstarted and registered before Start, so its finally Remove always runs
    // after the Add.
    Task outputSoundCodecGetterTask = this.CreateOutputSoundCodecGetterTask(chDef);
    lock (OutputSoundTransmitter.DynamicOutputCodecsGetters)
      OutputSoundTransmitter.DynamicOutputCodecsGetters.Add(chDef.Ip, outputSoundCodecGetterTask);
    outputSoundCodecGetterTask.Start();
    if (useAsyncReinitialization)
      return;
    // The task catches and reports its own errors, so with synchronous reinitialization this Wait
    // only blocks until the fetch ends and does not rethrow codec failures.
    outputSoundCodecGetterTask.Wait();
  }

  private Task CreateOutputSoundCodecGetterTask(SecChannel chDef)
  {
    return new Task((Action) (() =>
    {
      try
      {
        RealTimeFrameProviding.ConnectionParameters cp;
        OutputSoundCodec codec;
        // The codec is asked directly from the camera when the configurator is running or the
        // channel has no proxy. Otherwise the request goes through the server that serves this
        // channel, authenticated as the current user.
        if (SettingsManager.IsConfiguratorRunning || !chDef.IsProxyEnabled)
        {
          cp = chDef.ExtractConnectionParameters();
          codec = ((IChannelDescription) chDef).GetOutputSoundCodec(cp);
        }
        else
        {
          SecServer secServer = this._serverForChannelResolver.FindServerByChannel(chDef.Id);
          NetworkProtocol serverProtocol = ClientContext.StartupInfo.Protocol;
          codec = new GetOutputSoundCodecRequest(secServer.GetServerUrls(serverProtocol), chDef.Id, AuthInfo.GetCurrent()).Execute() as OutputSoundCodec;
        }
        // A null result or a result that is still dynamic is rejected. The throw is caught below,
        // so the instance keeps its dynamic codec and captured fragments keep being dropped.
        if (codec is null || codec is DynamicOutputSoundCodec)
          throw new GardalorException("The incorrect codec value is obtained.");
        if (this._useCaching)
        {
          lock (OutputSoundTransmitter.DynamicOutputCodecsMapCache)
            OutputSoundTransmitter.DynamicOutputCodecsMapCache[chDef.Ip] = codec;
        }
        // Assigned after caching so that other instances and this one agree on the codec once it
        // is set.
        this._soundCapturerCodec = codec;
      }
      catch (Exception ex)
      {
        ex.ReportError("Error receiving codec");
      }
      finally
      {
        lock (OutputSoundTransmitter.DynamicOutputCodecsGetters)
          OutputSoundTransmitter.DynamicOutputCodecsGetters.Remove(chDef.Ip);
      }
    }), TaskCreationOptions.LongRunning);
  }

  public void StartTransmitSound()
  {
    if (OutputSoundTransmitter.CountOfChannelsOutputSoundSubscribers.ContainsKey(this._channelId))
      ++OutputSoundTransmitter.CountOfChannelsOutputSoundSubscribers[this._channelId];
    else
      OutputSoundTransmitter.CountOfChannelsOutputSoundSubscribers.Add(this._channelId, 1);
    // Only the call that moves the count from 0 to 1 starts encoding, and only when the capturer
    // is ready. For example, two starts on one channel give counts 1 then 2, and the second call
    // returns here.
    if (OutputSoundTransmitter.CountOfChannelsOutputSoundSubscribers[this._channelId] > 1 || !OutputSoundTransmitter.TryInitializeSoundCapturer())
      return;
    // Stops any encode thread left from an earlier session before a new one is run, so that two
    // threads never drain the same queue.
    ThreadWrapper soundEncodeThread = this._soundEncodeThread;
    if (soundEncodeThread != null)
      soundEncodeThread.InterruptAndStop();
    // Cleared before the thread starts, otherwise the new loop would exit at once after an earlier
    // stop.
    this._soundEncodeTerminate = false;
    this._soundEncodeThread = ThreadWrapper.Run(new ThreadWorkFunc(this.SoundEncodeWorkFunc), string.Format("SoundEncoder_{0}", (object) this._channelId), ThreadUtils.ThreadMaxStackSize);
    OutputSoundTransmitter._soundCapturer.SoundCaptured += new EventHandler<EventArg<RawPCMFrame>>(this.SoundFragmentCaptured);
  }

  private static bool TryInitializeSoundCapturer()
  {
    // The capturer is rebuilt when the preferred capture device has changed. Disposing the old one
    // also clears every SoundCaptured subscription, including those of other channels.
    if (OutputSoundTransmitter._soundCapturer == null || OutputSoundTransmitter._soundCapturer.DeviceId != GUIcommon.SoundCaptureDevicePreferredId)
    {
      if (OutputSoundTransmitter._soundCapturer != null)
        OutputSoundTransmitter._soundCapturer.Dispose();
      OutputSoundTransmitter._soundCapturer = new SoundCapturer(GUIcommon.SoundCaptureDevicePreferredId);
      if (!OutputSoundTransmitter._soundCapturer.Initialize())
      {
        // A capturer that failed to initialize is dropped, so the next call tries again.
        OutputSoundTransmitter._soundCapturer = (SoundCapturer) null;
        return false;
      }
      OutputSoundTransmitter._soundCapturer.Start();
      foreach (OutputSoundTransmitter transmitter in OutputSoundTransmitter.ChannelsOutputSoundTransmitters.Values)
      {
        if (transmitter._soundEncodeThread != null && !transmitter._soundEncodeTerminate)
          OutputSoundTransmitter._soundCapturer.SoundCaptured += new EventHandler<EventArg<RawPCMFrame>>(transmitter.SoundFragmentCaptured);
      }
    }
    return true;
  }

  private void SoundFragmentCaptured(object sender, EventArg<RawPCMFrame> a)
  {
    // Fragments are dropped while the real codec is still unknown, because no encoder can be built
    // for a dynamic codec.
    if (this._soundCapturerCodec is DynamicOutputSoundCodec)
      return;
    RawPCMFrame soundFragment = a.Value;
    this._soundQueue.Enqueue(soundFragment);
  }

  private void SoundEncodeWorkFunc(ThreadArgs threadArgs)
  {
    try
    {
      while (threadArgs.IsNotCanceled && !this._soundEncodeTerminate && this._soundCapturerCodec is DynamicOutputSoundCodec)
        this._soundQueue.Dequeue(100);
      if (this._soundCapturerCodec is DynamicOutputSoundCodec)
        return;
      using (SoundEncoder soundEncoder = this.CreateSoundEncoder())
      {
        bool isFirstFragment = true;
        DelayMaker delayMaker = (DelayMaker) null;
        // The 100 ms dequeue timeout lets the loop check the terminate flag and cancellation at
        // least that often even when no audio arrives.
        while (threadArgs.IsNotCanceled && !this._soundEncodeTerminate)
        {
          RawPCMFrame pcmSoundFragment = this._soundQueue.Dequeue(100);
          if (pcmSoundFragment != null)
          {
            RawSoundFrame[] encodedFrames = soundEncoder.Encode(pcmSoundFragment);
            if (isFirstFragment)
            {
              isFirstFragment = false;
              // Pacing is chosen once, from the first encoded fragment. When one PCM fragment
              // yields several frames, a DelayMaker built from the encoder's portion length spaces
              // the sends instead of sending them as a burst.
              if (encodedFrames != null && encodedFrames.Length > 1)
                delayMaker = new DelayMaker(soundEncoder.GetPortionLengthMs());
            }
            if (encodedFrames != null)
            {
              if (delayMaker != null)
              {
                // Age of the fragment since capture, in milliseconds, given to the DelayMaker as
                // the idle interval before this batch.
                int num = (int) (DateTime.UtcNow - ((RawFrame) pcmSoundFragment).TimeStamp).TotalMilliseconds;
                delayMaker.SetIdleIntervalMs(num);
              }
              foreach (RawSoundFrame encodedFrame in encodedFrames)
              {
                this._rtChannel.SendSound(encodedFrame);
                if (delayMaker != null)
                  delayMaker.InsertDelay();
              }
            }
          }
        }
      }
    }
    catch (Exception ex)
    {
      ex.ReportError("An error occurred while transmitting sound to device.");
    }
  }

  /// <summary>
  /// Mirrors StartTransmitSound. For example, counts 2 → 1 stop nothing, and 1 → 0 ends this
  /// channel's encode thread. The capturer is released only when every channel's count is zero.
  /// </summary>
  public void StopTransmitSound()
  {
    if (!OutputSoundTransmitter.CountOfChannelsOutputSoundSubscribers.ContainsKey(this._channelId) || OutputSoundTransmitter.CountOfChannelsOutputSoundSubscribers[this._channelId] == 0)
      return;
    --OutputSoundTransmitter.CountOfChannelsOutputSoundSubscribers[this._channelId];
    // True while any channel still has subscribers. This keeps the shared capturer alive for them.
    bool flag = OutputSoundTransmitter.CountOfChannelsOutputSoundSubscribers.Values.Any<int>((Func<int, bool>) (countOfSubscribers => countOfSubscribers != 0));
    if (OutputSoundTransmitter._soundCapturer != null && !flag)
    {
      OutputSoundTransmitter._soundCapturer.Stop();
      OutputSoundTransmitter._soundCapturer.Dispose();
      OutputSoundTransmitter._soundCapturer.SoundCaptured -= new EventHandler<EventArg<RawPCMFrame>>(this.SoundFragmentCaptured);
      OutputSoundTransmitter._soundCapturer = (SoundCapturer) null;
    }
    if (OutputSoundTransmitter.CountOfChannelsOutputSoundSubscribers[this._channelId] != 0)
      return;
    if (OutputSoundTransmitter._soundCapturer != null)
      OutputSoundTransmitter._soundCapturer.SoundCaptured -= new EventHandler<EventArg<RawPCMFrame>>(this.SoundFragmentCaptured);
    // The encode loop sees this flag within about one dequeue timeout of 100 ms and exits,
    // disposing its encoder.
    this._soundEncodeTerminate = true;
  }

  /// <summary>
  /// Built from the codec current once the encode thread has a resolved codec. A null encoder becomes an exception, which the
  /// encode thread reports before it ends.
  /// </summary>
  private SoundEncoder CreateSoundEncoder()
  {
    SoundEncoder soundEncoder = this._frameDecodingService.CreateSoundEncoderFabric().CreateFrom(this._soundCapturerCodec);
    if (soundEncoder == null)
      throw new NoNullAllowedException("Failed to create an encoder for sound");
    return soundEncoder;
  }
}
