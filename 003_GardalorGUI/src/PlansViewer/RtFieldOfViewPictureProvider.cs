/*
 * Supplies live camera snapshots for a plans viewer by creating one shared-memory video decoder
 * per channel and handing each decoded frame to a caller-supplied callback. Each request first
 * tears down the previous request's distributors, then builds new ones from the real-time channels
 * provider, which must be set beforehand. In single-frame mode each distributor is disposed after
 * its first good frame, while the real-time variant keeps streaming until StopGetPictures. One
 * lock guards the distributor map, the callback and the current request id, which request calls
 * and decoder callbacks share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Config;
using Gardalor.DecodingProviding;
using Gardalor.DecodingSystem;
using Gardalor.Plans;
using Gardalor.RealTimeFrameProviding;
using Localization;

namespace Gardalor.GUI.PlansViewer
{
    public class RtFieldOfViewPictureProvider : ICameraFieldOfViewPictureProvider
    {
        public static readonly Guid PictureProviderId = Guid.Parse("32B6098D-E3B5-4DB0-B60C-7714EFD2DEDD");
        /// <summary>
        /// Read by the frame handler: true disposes a channel's distributor after its first decoded
        /// frame. Every request resets it to true, and only GetRtPicturesAsync clears it.
        /// </summary>
        private bool _oneFrameOnly = true;

        /// <summary>
        /// Stamped onto each result, and replaced with a fresh random id whenever pictures are
        /// stopped.
        /// </summary>
        private Guid _curRequestId;
        /// <summary>
        /// Keyed by channel id; the frame handler drops frames from channels that have no entry
        /// here.
        /// </summary>
        private readonly Dictionary<Guid, IDecodedVideoDistributor<SharedMemoryVideoFrame>> _distributors = new Dictionary<Guid, IDecodedVideoDistributor<SharedMemoryVideoFrame>>();
        private Action<GotPictureResult> _gotBitmapCallback;
        private readonly object _lockObj = new object();

        /// <summary>
        /// The tool set argument is unused; the channels provider arrives through the property
        /// instead.
        /// </summary>
        public RtFieldOfViewPictureProvider(IPluginClientToolSet pluginClientToolSet)
        {
        }

        public Guid ProviderId => PictureProviderId;
        public IRtChannelsProvider RtChannelsProvider { get; set; }

        public static void Register()
        {
            PluginClientToolSetAccessor.GetInstance().RegisterCameraFieldOfViewPictureProvider(typeof (RtFieldOfViewPictureProvider));
        }

        public string Name => Strings.GUI.PlansViewer.RtFieldOfViewPictureProviderName;

        public ICameraFieldOfViewPictureSettingsEditor CreateSettingsEditor()
        {
            return new RtFovPictureProviderSettingsEditor();
        }

        public void GetPicturesAsync(PictureSettingsParameters getPictureParameters, Action<GotPictureResult> gotBitmapCallback, Guid requestId, IEnumerable<IChannelDescription> channelDescriptions)
        {
            lock (_lockObj)
            {
                if (RtChannelsProvider == null) 
                    throw new NotResolvedDependencyException<RtFieldOfViewPictureProvider, IRtChannelsProvider>(() => RtChannelsProvider);

                // Disposes every current distributor whatever id is passed, so only one request's
                // streams are live at a time.
                StopGetPictures(_curRequestId);
                _oneFrameOnly = true;
                foreach (var channelDescription in channelDescriptions)
                {
                    var rtCameraChannel = RtChannelsProvider.GetRealTimeCameraChannel(channelDescription.Id);
                    // Channels the provider cannot resolve are skipped and yield no result.
                    if (rtCameraChannel != null)
                    {
                        rtCameraChannel.ChannelId = channelDescription.Id;
                        var streamType = StreamTypes.MainStream;
                        if (channelDescription.UseAlternativeStreams)
                            streamType = channelDescription.StreamsSettings.Where(x => x.Key != StreamTypes.MainStream).Where(x => x.Value.IsEnabled).First().Key;
                        var additionalDecodingInfo = channelDescription.GetAdditionalDecodingInfo();
                        // Frames are decoded at a fixed 640x360 with no rotation, whatever the
                        // parameters say.
                        var distributor = DecodingToolSetAccessor.GetInstance().CreateSharedMemoryVideoDistributor(rtCameraChannel, new Int32Size(640, 360), streamType, RotationModes.None, additionalDecodingInfo);
                        distributor.FrameDecoded += OnSharedMemoryFrameDecoded;
                        _distributors[channelDescription.Id] = distributor;
                    }
                }
                // Set while the lock is still held, so a frame handler entering its locked section
                // sees the new request id.
                _gotBitmapCallback = gotBitmapCallback;
                _curRequestId = requestId;
            }
        }

        public void GetRtPicturesAsync(PictureSettingsParameters getPictureParameters, Action<GotPictureResult> gotBitmapCallback, Guid requestId, IEnumerable<IChannelDescription> channelIds)
        {
            lock (_lockObj)
            {
                // Monitor locks are re-entrant, so this nested call on the same thread does not
                // deadlock, and the flag is cleared before the lock is released.
                GetPicturesAsync(getPictureParameters, gotBitmapCallback, requestId, channelIds);
                _oneFrameOnly = false;
            }
        }

        private void OnSharedMemoryFrameDecoded(DecodedFrameStatus status, SharedMemoryVideoFrame sharedMemoryVideoFrame)
        {
            if (status != DecodedFrameStatus.Ok)
                return;

            GotPictureResult gotPictureResult;
            try
            {
                var channelId = sharedMemoryVideoFrame.GetChannelId();
                IDecodedVideoDistributor<SharedMemoryVideoFrame> distributor;

                lock (_lockObj)
                {
                    // The result is built under the lock so its request id matches the state at
                    // the moment the frame is taken.
                    gotPictureResult = new GotPictureResult
                    {
                        ResultBitmap = sharedMemoryVideoFrame.GetBitmap(),
                        ProviderId = ProviderId,
                        ChannelId = channelId,
                        RequestId = _curRequestId
                    };
                    if (!_distributors.TryGetValue(channelId, out distributor))
                        return;
                }

                // In one-frame mode the map entry remains after disposal until StopGetPictures
                // clears it.
                if (_oneFrameOnly)
                    distributor.Dispose();
            }
            catch (SharedMemoryAccessException)
            {
                return;
            }

            // Invoked after the lock is released; after StopGetPictures the callback is null, so
            // nothing is delivered.
            _gotBitmapCallback?.Invoke(gotPictureResult);
        }

        public void StopGetPictures(Guid requestId)
        {
            lock (_lockObj)
            {
                foreach (var videoDistributor in _distributors.Values)
                {
                    videoDistributor.Dispose();
                }
                _distributors.Clear();
                _gotBitmapCallback = null;
                _curRequestId = Guid.NewGuid();
            }
        }

        public bool IsPresentedOnChannel(IChannelDescription channelDescription)
        {
            // Offered on every channel, whatever its description.
            return true;
        }

        public bool HasSettingsEditor => false;
    }

    internal class RtFovPictureProviderSettingsEditor : ICameraFieldOfViewPictureSettingsEditor
    {
        /// <summary>
        /// No settings UI: the control is null and the settings object is empty, consistent with
        /// HasSettingsEditor being false.
        /// </summary>
        public System.Windows.FrameworkElement SettingsControl => null;
        public PictureSettingsParameters CurrentSettings => new SettingsParameters();
    }

    class SettingsParameters : PictureSettingsParameters
    {
    }
}
