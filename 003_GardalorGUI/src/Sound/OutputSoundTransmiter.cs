/*
 * Captures microphone sound through one capturer shared by all instances, encodes it on a worker
 * thread per instance and sends the encoded frames to a real-time camera channel. Reintialize must
 * run before StartTransmitSound, because it picks the channel and its output codec. When the
 * channel reports a dynamic codec, the real codec comes from a static cache keyed by camera IP, or
 * from a background task that asks the device directly or asks the server. Captured frames are
 * dropped until that codec arrives. StartTransmitSound and StopTransmitSound keep a shared
 * subscriber count that decides when the capturer is created and disposed.
 */
using Gardalor.IpDevices.OutputSoundCodecs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;

namespace Gardalor.GUI.Sound
{
    /// <summary>
    /// Класс для отправки звука с микрофона на сервер.
    /// Владеет FrameDecodingService, SoundCapturer
    /// </summary>
    public class OutputSoundTransmiter
    {
        private Guid _channelId;
        /// <summary>
        /// Static, so every transmitter shares one capturer; TryInitializeSoundCapturer creates it
        /// and StopTransmitSound disposes it when the subscriber count reaches zero.
        /// </summary>
        private static SoundCapturer _soundCapturer;
        /// <summary>
        /// Counts the users of the shared capturer and is reset to 1 whenever a new capturer is
        /// created.
        /// </summary>
        private static int _soundCapturerSubscribers;
        private Thread _soundEncodeThread;
        /// <summary>
        /// Tells the encode thread to leave its loop; it also marks an existing thread as finished,
        /// so StartTransmitSound replaces that thread.
        /// </summary>
        private bool _soundEncodeTerminate;
        /// <summary>
        /// Created lazily on the encode thread from the current codec and disposed when that thread
        /// exits.
        /// </summary>
        private Gardalor.Sound.SoundEncoder _soundEncoder;
        private readonly FrameDecodingService _frameDecodingService;
        private readonly Config.ConfigProviding.IServerForChannelResolver _serverForChannelResolver;
        private readonly RealTimeFrameProviding.IRtChannelsProvider _rtChannelsProvider;

        #region DynamicOutputCodecs
        /// <summary>
        /// Resolved codecs keyed by camera IP and shared by all instances; entries are added only
        /// when caching is on and are never removed here.
        /// </summary>
        private static readonly Dictionary<string, OutputSoundCodec> DynamicOutputCodecsMapCache = new Dictionary<string, OutputSoundCodec>();
        /// <summary>
        /// Getter tasks still running, keyed by camera IP, so a second instance for the same camera
        /// waits on the existing task instead of starting another.
        /// </summary>
        private static readonly Dictionary<string, Task> DynamicOutputCodecsGetters = new Dictionary<string, Task>();

        /// <summary>
        /// Volatile because the getter task writes it while the capture callback and the encode
        /// thread read it; while it holds a DynamicOutputSoundCodec, the real codec is not known
        /// yet.
        /// </summary>
        private volatile OutputSoundCodec _soundCapturerCodec;

        /// <summary> Хеш для динамически изменяемого кодека </summary>
        private string _dynamicOutputCodecsCameraHash;

        #endregion

        private bool _useCaching;
        private readonly DataQueue<Gardalor.Frames.Sound.RawPCMFrame> _soundQueue = new DataQueue<Gardalor.Frames.Sound.RawPCMFrame>(1, false, false);
        private RealTimeFrameProviding.RealTimeCameraChannel _rtChannel;

        public OutputSoundTransmiter(FrameDecodingService frameDecodingService, Config.ConfigProviding.IServerForChannelResolver serverForChannelResolver,
            RealTimeFrameProviding.IRtChannelsProvider rtChannelsProvider)
        {
            if (frameDecodingService == null) { throw new ArgumentNullException("frameDecodingService"); }
            if (serverForChannelResolver == null) { throw new ArgumentNullException("serverForChannelResolver"); }
            if (rtChannelsProvider == null) { throw new ArgumentNullException("rtChannelsProvider"); }

            _frameDecodingService = frameDecodingService;
            _serverForChannelResolver = serverForChannelResolver;
            _rtChannelsProvider = rtChannelsProvider;
        }

        /// <summary>
        /// Binds the instance to a channel and resolves its codec. With useAsyncReinitialization
        /// false, the caller blocks until a getter it started has finished, but it does not block
        /// when it only attaches to another instance's getter.
        /// </summary>
        public void Reintialize(Config.SecChannel chDef,
            RealTimeFrameProviding.RealTimeCameraChannel rtChannel = null,
            bool useSoundCodecCaching = true,
            bool useAsyncReinitialization = true)
        {
            _channelId = chDef.Id;
            _useCaching = useSoundCodecCaching;
            // An rtChannel passed in is used as is; otherwise the provider looks the channel up by
            // its id.
            _rtChannel = rtChannel ?? _rtChannelsProvider.GetRealTimeCameraChannel(_channelId);

            var chDescr = new Config.SecChannelDescription(chDef);

            _soundCapturerCodec = chDescr.GetSupportedOutputSoundCodec();

            // A dynamic codec is a placeholder. The real codec is taken first from the cache, then
            // from a getter that is already running, and otherwise from a new getter.
            if (_soundCapturerCodec is Gardalor.IpDevices.OutputSoundCodecs.DynamicOutputSoundCodec)
            {
                _dynamicOutputCodecsCameraHash = chDef.Ip;

                bool needCodecGetterLaunch = true;

                lock (DynamicOutputCodecsMapCache)
                {
                    OutputSoundCodec foundedCodec;
                    if (DynamicOutputCodecsMapCache.TryGetValue(_dynamicOutputCodecsCameraHash, out foundedCodec))
                    {
                        _soundCapturerCodec = foundedCodec;
                        needCodecGetterLaunch = false;
                    }
                }

                if (!needCodecGetterLaunch) { return; }

                lock (DynamicOutputCodecsGetters)
                {
                    Task runningGetter;
                    if (DynamicOutputCodecsGetters.TryGetValue(_dynamicOutputCodecsCameraHash, out runningGetter))
                    {
                        //getter уже есть, доожидаемся только его
                        var cameraHash = _dynamicOutputCodecsCameraHash;
                        // The continuation reads the cache once the other getter ends. The hash is
                        // copied, so if a later Reintialize moves this instance to another camera,
                        // ApplyCachedDynamicCodec ignores the result.
                        runningGetter.ContinueWith(t => ApplyCachedDynamicCodec(cameraHash));
                        return;
                    }
                }

                // The task is created unstarted so it is registered in the getter map before it
                // can run and remove its own entry in finally.
                Task task = CreateOutputSoundCodecGetterTask(chDef);

                //Запускаем поток, который опросит сервер и вернет кодек.
                lock (DynamicOutputCodecsGetters) { DynamicOutputCodecsGetters.Add(chDef.Ip, task); }

                task.Start();

                if (!useAsyncReinitialization) { task.Wait(); }
            }
        }

        /// <summary>
        /// Builds an unstarted long-running task that fetches the real codec for chDef and stores
        /// it in the cache and in this instance.
        /// </summary>
        private Task CreateOutputSoundCodecGetterTask(Config.SecChannel chDef)
        {
            return new Task(() =>
            {
                try
                {
                    OutputSoundCodec outputSoundCodec;

                    // In the configurator, or when the channel has no proxy, the device is asked
                    // directly with the channel's connection parameters; otherwise the server that
                    // owns the channel is asked on behalf of the current user.
                    if (AppInfo.IsConfiguratorRunning || !chDef.IsProxyEnabled)
                    {
                        var chDescr = new Config.SecChannelDescription(chDef);
                        var connParams = chDef.ExtractConnectionParameters();
                        outputSoundCodec = chDescr.GetOutputSoundCodec(connParams);
                    }
                    else
                    {
                        var server = _serverForChannelResolver.FindServerByChannel(chDef.Id);

                        var resulOfT =
                            DefaultCommandService.RunCommand(new ClientServer.GetOutputSoundCodecRequest(ServerConnectionParameters.Create(server.Ip, server.Port), chDef.Id, Alg.CurrentUser.GetAuthInfo()));

                        // A result that is not an OutputSoundCodec becomes null and is rejected
                        // below.
                        outputSoundCodec = resulOfT as OutputSoundCodec;
                    }

                    // Getting another dynamic codec back would leave the transmitter waiting
                    // forever, so it is treated as an error, the same as null.
                    if (outputSoundCodec == null || outputSoundCodec is DynamicOutputSoundCodec)
                    {
                        throw new GardalorException("Получено неверное значение кодека");
                    }

                    if (_useCaching)
                    {
                        lock (DynamicOutputCodecsMapCache)
                        {
                            DynamicOutputCodecsMapCache.Add(chDef.Ip, outputSoundCodec);
                        }
                    }

                    _soundCapturerCodec = outputSoundCodec;
                }
                catch (Exception exc)
                {
                    // The failure is only reported. The codec stays dynamic, so captured frames
                    // keep being dropped until a later Reintialize succeeds.
                    ErrorPrompter.PromtError(exc, "Ошибка при получении кодека");
                }
                finally
                {
                    lock (DynamicOutputCodecsGetters)
                    {
                        // Removed on success and on failure alike, so a later Reintialize for this
                        // IP can start a new getter.
                        DynamicOutputCodecsGetters.Remove(chDef.Ip);
                    }
                }

            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Continuation for instances that waited on another instance's getter. It applies the
        /// cached codec only if the instance still points at the same camera and still holds the
        /// placeholder, so a reinitialization made in between is not overwritten.
        /// </summary>
        private void ApplyCachedDynamicCodec(string cameraHash)
        {
            lock (DynamicOutputCodecsMapCache)
            {
                OutputSoundCodec foundedCodec;
                if (cameraHash == _dynamicOutputCodecsCameraHash && _soundCapturerCodec is DynamicOutputSoundCodec
                    && DynamicOutputCodecsMapCache.TryGetValue(cameraHash, out foundedCodec))
                {
                    _soundCapturerCodec = foundedCodec;
                }
            }
        }

        /// <summary>
        /// Takes a reference on the shared capturer. It then starts a new encode thread and
        /// subscribes to captured sound, unless a live thread already exists.
        /// </summary>
        public void StartTransmitSound()
        {
            if (!TryInitializeSoundCapturer())
                return;

            // уже подписались на выборки
            if (_soundEncodeThread != null && !_soundEncodeTerminate)
            {
                return;
            }

            // A thread whose terminate flag is set may still be running, so it is stopped before a
            // new thread replaces it.
            if (_soundEncodeThread != null)
            {
                Util.ThreadUtils.SleepInterruptAndAbort(_soundEncodeThread);
            }

            _soundEncodeTerminate = false;

            _soundEncodeThread = Util.ThreadUtils.CreateThread(SoundEncodeWorkFunc, string.Format("SoundEncoder_{0}", _channelId));
            _soundEncodeThread.Start();

            _soundCapturer.SoundCaptured += SoundFragmentCaptured;
        }

        /// <summary>
        /// Returns false only when a new capturer fails to initialize, and in that case no
        /// reference is counted.
        /// </summary>
        private bool TryInitializeSoundCapturer()
        {
            // The capturer is rebuilt when none exists, or when nobody uses it and the preferred
            // device has changed; a capturer that is in use keeps its device.
            if (_soundCapturer == null || (_soundCapturerSubscribers == 0 && _soundCapturer.DeviceId != GUIcommon.SoundCaptureDevicePreferredId))
            {
                if (_soundCapturer != null)
                    _soundCapturer.Dispose();

                _soundCapturer = new SoundCapturer(GUIcommon.SoundCaptureDevicePreferredId);
                if (!_soundCapturer.Initialize())
                {
                    _soundCapturer = null;
                    return false;
                }

                _soundCapturerSubscribers = 1;
                _soundCapturer.Start();
            }
            else
            {
                _soundCapturerSubscribers++;
            }

            return true;
        }

        private void SoundFragmentCaptured(object sender, EventArg<Gardalor.Frames.Sound.RawPCMFrame> a)
        {
            // Frames captured before the real codec is known are dropped, so the encoder is never
            // built from the placeholder.
            if (_soundCapturerCodec is DynamicOutputSoundCodec)
            {
                // ждём кодек
                return;
            }

            var sp = a.Value;
            _soundQueue.Enqueue(sp);
        }

        /// <summary>
        /// Body of the encode thread: it takes frames from the queue, encodes them with a lazily
        /// created encoder and sends every encoded frame to the real-time channel.
        /// </summary>
        private void SoundEncodeWorkFunc()
        {
            try
            {
                bool firstEncoded = true;

                Util.DelayMaker delayMaker = null;

                while (!_soundEncodeTerminate)
                {
                    // Waits a bounded time (100) and returns null on timeout, so the terminate
                    // flag is checked again even when no sound arrives.
                    var rawPcmFrame = _soundQueue.Dequeue(100);

                    if (rawPcmFrame != null)
                    {
                        if (_soundEncoder == null)
                        {
                            // Created here and not in StartTransmitSound, so it uses the codec in
                            // effect when the first frame arrives.
                            _soundEncoder = CreateSoundEncoder();
                        }


                        var encodedFrames = _soundEncoder.Encode(rawPcmFrame);

                        //ждем выравниваем звук 1 раз в начале MIC потока.
                        if (firstEncoded)
                        {
                            firstEncoded = false;


                            //проредим немного.
                            if (encodedFrames != null && encodedFrames.Length > 1)
                            {
                                delayMaker = new Util.DelayMaker(_soundEncoder.GetPortionLengthMs());
                            }
                        }


                        if (encodedFrames != null)
                        {

                            if (delayMaker != null)
                            {
                                //время подготовки запроса, кодирования, и прочих Iavers с момента захвата.
                                var idleMs = (int)(DateTime.UtcNow - rawPcmFrame.TimeStamp).TotalMilliseconds;
                                delayMaker.SetIdleIntervalMs(idleMs);
                            }



                            foreach (Gardalor.Frames.Sound.RawSoundFrame encodedSoundFrame in encodedFrames)
                            {
                                _rtChannel.SendSound(encodedSoundFrame);



                                if (delayMaker != null)
                                {
                                    delayMaker.InsertDelay();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorPrompter.PromtError(exc, "Произошла ошибка при кодировании звука");
            }
            finally
            {
                // The encoder goes away with the thread, so the next StartTransmitSound builds one
                // for the codec current at that time.
                if (_soundEncoder != null)
                {
                    _soundEncoder.Dispose();
                    _soundEncoder = null;
                }
            }
        }

        /// <summary>
        /// Unsubscribes, asks the encode thread to stop and releases one reference on the shared
        /// capturer, which is stopped and disposed when the last reference goes.
        /// </summary>
        public void StopTransmitSound()
        {
            if (_soundCapturer != null)
                _soundCapturer.SoundCaptured -= SoundFragmentCaptured;

            if (_soundEncodeThread != null)
            {
                _soundEncodeTerminate = true;
            }

            // The count is decremented even when no capturer exists.
            if (--_soundCapturerSubscribers != 0 || _soundCapturer == null)
                return;

            _soundCapturer.Stop();
            _soundCapturer.Dispose();
            _soundCapturer = null;
        }

        /// <summary>
        /// Builds an encoder for the current codec through a factory from the decoding service, and
        /// throws if the factory returns no encoder for that codec.
        /// </summary>
        private Gardalor.Sound.SoundEncoder CreateSoundEncoder()
        {
            var encoderFabric = _frameDecodingService.CreateSoundEncoderFabric();
            var encoder = encoderFabric.CreateFrom(_soundCapturerCodec);
            if (encoder == null)
                throw new NoNullAllowedException("Не удалось создать энкодер для звука");

            return encoder;
        }
    }
}
