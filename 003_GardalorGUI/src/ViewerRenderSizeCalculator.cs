/*
 * Supports a video viewer with sizing and frame-tracking helpers.
 * VideoFrameViewerDublicateDetector flags an encoded frame whose timestamp and undecoded length
 * both match the last frame recorded. CameraStreamSizeProvider keeps a per-stream-type cache of
 * stream sizes under one lock, re-queries the streams-info service once an entry is a minute old,
 * and overwrites every entry when the service reports a change for its channel. DigitalZoomHelper
 * and ViewerSizeCalculator turn stream, zoom, rotation and container data into pixel sizes, and
 * ViewerRenderParams bundles those inputs for value comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding.Statistics;

namespace Gardalor.GUI
{
    /// <summary>
    /// Holds a captured bitmap with its frame time and an original-size flag in readonly fields, so
    /// the three values stay together once built.
    /// </summary>
    public class ScreenshotSource
    {
        public readonly BitmapSource BitmapSource;

        public readonly DateTime FrameTime;

        public readonly bool IsOriginalSize;

        public ScreenshotSource(BitmapSource bitmapSource, DateTime frameTime, bool isOriginalSize)
        {
            BitmapSource = bitmapSource;
            FrameTime = frameTime;
            IsOriginalSize = isOriginalSize;
        }
    }

    class VideoFrameViewerDublicateDetector
    {
        /// <summary>
        /// Both fields stay null until UpdatePreviousFrame first runs.
        /// </summary>
        DateTime? _lastVisualizedFrameTime;

        int? _lastVisualizedFrameUndecodedLength;

        public bool IsDublicateFrame(IEncodedFrame frame)
        {
            // The lifted comparison against null fields is false, so the first frame checked
            // before any update never counts as a duplicate.
            if (frame.GetTimeStamp() == _lastVisualizedFrameTime && frame.GetUndecodedLength() == _lastVisualizedFrameUndecodedLength)
            {
                return true;

            }
            return false;
        }

        /// <summary>
        /// Checking alone changes no state; a caller must call this for each shown frame, or later
        /// frames are compared against an older one.
        /// </summary>
        public void UpdatePreviousFrame(IEncodedFrame frame)
        {
            _lastVisualizedFrameTime = frame.GetTimeStamp();
            _lastVisualizedFrameUndecodedLength = frame.GetUndecodedLength();
        }

    }

    class DigitalZoomHelper
    {
        /// <summary>
        /// If the zoom rect is not normal, this asks for a larger request size so the zoomed part
        /// still fills the render size. With a WidthNorm of 0.5, an 800-px render width and a
        /// 1920x1080 stream, the width is 1600 and the height 1600*1080/1920 = 900.
        /// </summary>
        public static Int32Size CalculateRequestSize(Int32Size renderSize, IDigitalZoomRect digitalZoomRect, Int32Size streamSize)
        {
            if (digitalZoomRect.IsNormalRect()) return renderSize;

            if (streamSize.IsEmpty) return renderSize;

            var streamWidth = renderSize.Width / digitalZoomRect.WidthNorm;

            // The cap keeps the request within the real stream width; with a WidthNorm of 0.25 the
            // 3200 above becomes 1920 and the height 1080.
            streamWidth = Math.Min(streamWidth, streamSize.Width);
            // Height follows the stream's aspect ratio, not the render size's.
            var streamHeight = streamWidth * streamSize.Height / streamSize.Width;

            // A NaN or negative width, for example from a zero or negative WidthNorm, falls back
            // to the unzoomed render size rather than producing a bad size.
            if (streamWidth < 0 || streamHeight < 0 || Double.IsNaN(streamWidth) || Double.IsInfinity(streamWidth) ||
                Double.IsNaN(streamHeight) || Double.IsInfinity(streamHeight))
            {
                return renderSize;
            }

            // The casts truncate fractional pixels toward zero.
            var result = new Int32Size((int)streamWidth, (int)streamHeight);
            return result;
        }
    }

    class CameraStreamSizeProvider : IDisposable, ICameraStreamSizeProvider
    {
        private readonly ICameraStreamsInfoService _cameraStreamsInfoService;

        private readonly Guid _channelId;

        private readonly bool _canUseService;

        /// <summary>
        /// Age limit of 60000 ms after which a cached entry counts as stale.
        /// </summary>
        private readonly int _relevantIntervalMs = (int)TimeSpan.FromMinutes(1).TotalMilliseconds;

        /// <summary>
        /// Guards the cache dictionary, which is reached from callers and from the service's change
        /// callback.
        /// </summary>
        private readonly object _locker = new object();

        /// <summary>
        /// Only RealtimeMain starts at MinValue, so it alone is fetched from the service on first
        /// access. The MaxValue entries give a negative age and are never seen as stale until
        /// UpdateStreamSize or the change callback stamps them.
        /// </summary>
        private Dictionary<StreamTypes, CameraStreamSizeInfo> _cameraStreamSizeInfos =
            new Dictionary<StreamTypes, CameraStreamSizeInfo>()
        {
            {
                StreamTypes.RealtimeMain, new CameraStreamSizeInfo()
                {
                    CachedStreamSize = new StreamSizeStatistic(),
                    Timestamp = DateTime.MinValue
                }
            },
            {
                StreamTypes.RealtimeAdditional, new CameraStreamSizeInfo()
                {
                    CachedStreamSize = new StreamSizeStatistic(),
                    Timestamp = DateTime.MaxValue
                }
            },
            {
                StreamTypes.ArchiveMain, new CameraStreamSizeInfo()
                {
                    CachedStreamSize = new StreamSizeStatistic(),
                    Timestamp = DateTime.MaxValue
                }
            },
            {
                StreamTypes.ArchiveAdditional, new CameraStreamSizeInfo()
                {
                    CachedStreamSize = new StreamSizeStatistic(),
                    Timestamp = DateTime.MaxValue
                }
            }
        };

        /// <summary>
        /// Subscribes to the service only when it may be used; Dispose removes the same handler
        /// under the same condition.
        /// </summary>
        private CameraStreamSizeProvider(Guid channelId, ICameraStreamsInfoService cameraStreamsInfoService, bool canUseService)
        {
            _cameraStreamsInfoService = cameraStreamsInfoService;
            _channelId = channelId;
            _canUseService = canUseService;

            if (_canUseService)
            {
                _cameraStreamsInfoService.AddStreamSizeChanged(CameraStreamsInfoServiceOnStreamSizeChanged);
            }
        }

        /// <summary>
        /// The archive provider gets a fresh random channel id and a service it never queries, so
        /// its values change only through UpdateStreamSize.
        /// </summary>
        public static CameraStreamSizeProvider CreateArchiveStreamSizeProvider()
        {
            return new CameraStreamSizeProvider(Guid.NewGuid(), new DefaultCameraStreamsInfoService(), false);
        }

        public static CameraStreamSizeProvider CreateRtStreamSizeProvider(Guid channelId, ICameraStreamsInfoService cameraStreamsInfoService)
        {
            return new CameraStreamSizeProvider(channelId, cameraStreamsInfoService, true);
        }

        public event Action StreamSizeChange;

        /// <summary>
        /// Returns the service value and restamps the entry when it is stale and the service may be
        /// used; otherwise it returns the cache.
        /// </summary>
        public StreamSizeStatistic GetActualStreamStatistic(StreamTypes streamType)
        {
            lock (_locker)
            {
                var willUseStreamSizeFromService = ServiceHasMoreRelevantStreamSize(streamType);

                StreamSizeStatistic result;
                if (_canUseService && willUseStreamSizeFromService)
                {
                    result = GetStreamStatisticFromService(streamType);
                    // Restamping after a fetch means the next service query comes a minute later
                    // at the earliest.
                    _cameraStreamSizeInfos[streamType].Timestamp = DateTime.UtcNow;
                    _cameraStreamSizeInfos[streamType].CachedStreamSize = result;
                }
                else
                {
                    result = GetStreamStatisticFromCache(streamType);
                }

                return result;
            }
        }

        private StreamSizeStatistic GetStreamStatisticFromCache(StreamTypes streamType)
        {
            return _cameraStreamSizeInfos[streamType].CachedStreamSize;
        }

        private StreamSizeStatistic GetStreamStatisticFromService(StreamTypes streamType)
        {
            var cameraStreamsInfo = _cameraStreamsInfoService.GetCamerasStreamsInfos()
                .FirstOrDefault(info => info.ChannelId == _channelId);

            // If the service lists no matching channel, an empty statistic is returned, and the
            // caller caches it like a real value for a minute.
            var result = new StreamSizeStatistic();
            if (cameraStreamsInfo != null)
            {
                var channelStreamType = streamType.ToVideoChannelStreamType();
                result = cameraStreamsInfo.GetStreamSize(channelStreamType);
            }

            return result;
        }

        public void UpdateStreamSize(StreamTypes streamType, StreamSizeStatistic streamSize)
        {
            lock (_locker)
            {
                var prevSize = _cameraStreamSizeInfos[streamType].CachedStreamSize;
                // The timestamp is renewed even when the size is unchanged, which keeps the value
                // fresh and postpones the next service query.
                _cameraStreamSizeInfos[streamType].Timestamp = DateTime.UtcNow;

                if (streamSize.Equals(prevSize))
                {
                    // An unchanged size returns early and raises no event.
                    return;
                }

                _cameraStreamSizeInfos[streamType].CachedStreamSize = streamSize;
            }

            // The event fires after the lock is released, so handlers run without holding it.
            StreamSizeChange?.Invoke();
        }

        private bool ServiceHasMoreRelevantStreamSize(StreamTypes streamType)
        {
            var serviceDataTimestamp = _cameraStreamSizeInfos[streamType].Timestamp;
            // MinValue marks an entry never filled, which is always fetched.
            if (serviceDataTimestamp == DateTime.MinValue)
            {
                return true;
            }

            // For a MaxValue stamp the age is negative and this check fails.
            if ((DateTime.UtcNow - serviceDataTimestamp).TotalMilliseconds >= _relevantIntervalMs)
            {
                return true;
            }
            return false;
        }

        public void Dispose()
        {
            if (_canUseService)
            {
                _cameraStreamsInfoService.RemoveStreamSizeChanged(CameraStreamsInfoServiceOnStreamSizeChanged);
            }
        }

        private void CameraStreamsInfoServiceOnStreamSizeChanged(CameraStreamsInfo cameraStreamsInfo)
        {
            // The service reports every channel, so changes for other channels are ignored.
            if (cameraStreamsInfo.ChannelId != _channelId)
            {
                return;
            }

            lock (_locker)
            {
                // Every stream type is overwritten and restamped from the one notification, and
                // the event fires even if no size actually differs.
                foreach (var streamType in _cameraStreamSizeInfos.Keys)
                {
                    _cameraStreamSizeInfos[streamType].Timestamp = DateTime.UtcNow;

                    var channelStreamType = streamType.ToVideoChannelStreamType();
                    _cameraStreamSizeInfos[streamType].CachedStreamSize =
                        cameraStreamsInfo.GetStreamSize(channelStreamType);
                }
            }

            StreamSizeChange?.Invoke();
        }
    }


    class ViewerSizeCalculator
    {
        /// <summary>
        /// Reads the size straight from the service with no caching; a null service or an unlisted
        /// channel yields Int32Size.Empty.
        /// </summary>
        public static Int32Size GetFrameStatOriginalSize(
            StreamTypes actualStreamType,
            ICameraStreamsInfoService cameraStreamsInfoServiceOrDefault,
            Guid channelId)
        {
            if (cameraStreamsInfoServiceOrDefault == null)
            {
                return Int32Size.Empty;
            }

            var cameraStreamsInfo = cameraStreamsInfoServiceOrDefault.GetCamerasStreamsInfos()
                .FirstOrDefault(info => info.ChannelId == channelId);

            if (cameraStreamsInfo == null)
            {
                return Int32Size.Empty;
            }

            var channelStreamType = actualStreamType.ToVideoChannelStreamType();
            return cameraStreamsInfo.GetStreamSize(channelStreamType).Size;
        }

        public static Int32Size CalculateRenderSize(
            float frameOriginalAspectRatio,
            Int32Size containerSize,
            RotationModes rotationMode,
            ChannelDisplayModes displayMode)
        {
            // A 90-degree rotation swaps width and height, so the ratio is inverted, for example
            // 16:9 (about 1.778) becomes 0.5625.
            float currentAspectRatio = rotationMode.IsRotatedBy90()
              ? 1.0f / frameOriginalAspectRatio
              : frameOriginalAspectRatio;

            // The uniform rect for the ratio is worked out first, then passed with the full
            // container rect so the display mode can adjust it; only the resulting width and
            // height are returned.
            var rect = ChannelDisplayModesUtils.GetRenderRectUniform(containerSize, currentAspectRatio);
            var viewerRect = new Int32Rect(0, 0, containerSize.Width, containerSize.Height);
            var rectWithDisplayMode =
                ChannelDisplayModesUtils.GetRenderRect(displayMode, containerSize, viewerRect, rect);

            return new Int32Size(rectWithDisplayMode.Width, rectWithDisplayMode.Height);
        }
    }

    /// <summary>
    /// Bundles every input that affects the render size, so a caller can compare two instances to
    /// tell whether a recalculation is needed.
    /// </summary>
    class ViewerRenderParams : IEquatable<ViewerRenderParams>
    {
        public StreamTypes ActualStreamType { get; }
        public CameraStreamResolutions<Int32Size>  StreamRenderedOriginalFrameResolutions { get; }
        public CameraStreamResolutions<Int32Size> StreamStatOriginalFrameResolutions { get; }
        public Int32Size ContainerSize { get; }
        public ChannelDisplayModes DisplayMode { get; }
        public RotationModes RotationMode { get; }
        public IDigitalZoomRect DigitalZoomRect { get; }

        public ViewerRenderParams(
            StreamTypes actualStreamType, 
            CameraStreamResolutions<Int32Size> streamRenderedOriginalFrameResolutions,
            CameraStreamResolutions<Int32Size> streamStatOriginalFrameResolutions, 
            Int32Size containerSize,
            ChannelDisplayModes displayMode,
            RotationModes rotationMode, 
            IDigitalZoomRect digitalZoomRect)
        {
            ActualStreamType = actualStreamType;
            StreamRenderedOriginalFrameResolutions = streamRenderedOriginalFrameResolutions;
            StreamStatOriginalFrameResolutions = streamStatOriginalFrameResolutions;
            ContainerSize = containerSize;
            DisplayMode = displayMode;
            RotationMode = rotationMode;
            DigitalZoomRect = digitalZoomRect;
        }

        public bool Equals(ViewerRenderParams other)
        {
            // Equals assumes both resolution properties are non-null, since it calls Equals on
            // them directly.
            if (other == null) return false;

            if (ActualStreamType != other.ActualStreamType) return false;
            if (!StreamRenderedOriginalFrameResolutions.Equals(other.StreamRenderedOriginalFrameResolutions)) return false;
            if (!StreamStatOriginalFrameResolutions.Equals(other.StreamStatOriginalFrameResolutions)) return false;
            if (ContainerSize != other.ContainerSize) return false;
            if (DisplayMode != other.DisplayMode) return false;
            if (RotationMode != other.RotationMode) return false;
            // Both operands are typed as an interface, so this is a reference comparison; two
            // distinct zoom rect objects with equal values make the params unequal.
            if (DigitalZoomRect != other.DigitalZoomRect) return false;
            return true;
        }
    }
}
