/*
 * A WPF Image control that shows decoded video frames for one channel and draws overlay visuals on
 * top of them. ApplyViewerRenderParams turns the container size, per-stream frame sizes, aspect
 * ratio, rotation and display mode into a render size. It sends matching resolution requests to
 * OptimalDecodedVideoReceiver and then positions and rotates the control through Margin and
 * RenderTransform. Decoded frames come back through OnRenderableFrameDecoded, pass through
 * ViewerTransfromer and the statistics holder, and are queued to RenderableCell, whose render
 * callback raises FrameRendered, schedules hiding of status text and saves preview images. Nothing
 * is sized until VideoViewerInitParams carries a non-empty ChannelId, and receiving only begins
 * with StartReceiveFrames. _objLocker serialises disposal, overlay clearing and the hide-text
 * timer across threads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gardalor.Config;
using Gardalor.DecoderService;
using Gardalor.DecodingProviding;
using Gardalor.DecodingSystem;
using Gardalor.RealTimeFrameProviding;
using GUISDK;
using GUISDK.Helpers;
using Localization;
using Timer=System.Timers.Timer;
using Gardalor.Analysis;

namespace Gardalor.GUI
{
    /// <summary>
    ///     Viewer for rendering view
    /// </summary>
    public class VideoFrameViewer : System.Windows.Controls.Image, IDisposable
    {
        /// <summary>
        /// Its change callback wires the new params' render service into the RenderableCell and the
        /// statistics holder.
        /// </summary>
        private static readonly DependencyProperty VideoViewerInitParamsProperty =
            DependencyProperty.Register(nameof(VideoViewerInitParams), typeof (IVideoViewerInitParams), typeof (VideoFrameViewer),
                new PropertyMetadata(null, OnVideoViewerParamsChanged));

        /// <summary>
        /// Held by ClearVisualizators, the teardown part of Dispose and the creation and teardown
        /// of _hideTextTimer, so those never interleave.
        /// </summary>
        private readonly object _objLocker = new object();

        private readonly VisualsRender _visualsRender;
        /// <summary>
        /// Assigned once in the constructor; its TransformerChanged event triggers a full
        /// recalculation of render parameters.
        /// </summary>
        public readonly ViewerTransfromer ViewerTransfromer;

        public ViewerTextHolder ViewerTextHolder { get; } = new ViewerTextHolder();
        public ViewerStatisticHolder ViewerStatisticHolder { get; } = new ViewerStatisticHolder();
        /// <summary>
        /// When true, ProcessOrdinalFrame shows the no-connection text after more than 60 seconds
        /// without frames.
        /// </summary>
        public bool IsAutoDrawNoConnection;

        private readonly OptimalDecodedVideoReceiver _optimalDecodedVideoReceiver = new OptimalDecodedVideoReceiver();
        /// <summary>
        /// Render size last passed to ApplyRenderSize; together with _adjustedRenderParams it lets
        /// ApplyViewerRenderParams skip unchanged recalculations.
        /// </summary>
        private Int32Size _actualRenderSize;

        /// <summary>
        /// Starts Empty and is set only by ProcessPlaceSizeChanged; while it is Empty,
        /// DrawBufferedFrameRoutine drops frames instead of queuing them.
        /// </summary>
        private Int32Size _containerSize = Int32Size.Empty;

        private DecodedVideoProvider _decodedVideoProvider;
        /// <summary>
        /// Frame sizes reported by RenderableCell per stream, built with GUIcommon.HdSize as its
        /// initial value; used as the fallback when the stream info service has no size.
        /// </summary>
        private CameraStreamResolutions<Int32Size> _streamRenderedOriginalFrameResolutions = new CameraStreamResolutions<Int32Size>(GUIcommon.HdSize);

        private IVideoViewerInitParams _videoViewerInitParams;
        private ChannelDisplayModes _displayMode;
        private bool _isDigitalZoomActive;

        private ZoomRect _digitalZoomRect = ZoomRect.CreateEmpty();

        private AdditionalDecodingInfo _additionalDecodingInfo;
        private IOptimalDecodedVideoCalculator _optimalDecodedVideoCalculator;

        /// <summary>
        /// Null until something is shown, and reset to null after the no-connection text or a
        /// static-frame status; drives the 60-second no-connection check.
        /// </summary>
        private DateTime? _lastVisualizedTime;

        /// <summary>
        /// Set after the Wait text is shown so the next frame-less callback does not replace it
        /// with the no-connection text; cleared on every frame-less callback.
        /// </summary>
        private bool _needShowWaitStatusText;
        private RealTimeFrameProviding.IRawFramesProvider _rawFramesProvider;

        /// <summary>
        /// Snapshot of the last applied parameters, compared with a freshly built one to decide
        /// whether anything must be reapplied.
        /// </summary>
        private ViewerRenderParams _adjustedRenderParams = new ViewerRenderParams(StreamTypes.None, new CameraStreamResolutions<Int32Size>(Int32Size.Empty),
                new CameraStreamResolutions<Int32Size>(Int32Size.Empty), Int32Size.Empty,  ChannelDisplayModes.Original,
                RotationModes.Original, ZoomRect.CreateEmpty());

        private RenderableCell _renderableCell;

        /// <summary>
        /// Width of the previous frame, 0 before the first; ClearStatisticsIfNeed compares against
        /// it.
        /// </summary>
        private int _lastFrameWidth;

        /// <summary>
        /// A System.Timers.Timer, so its Elapsed handler runs on a thread-pool thread rather than
        /// the UI thread.
        /// </summary>
        private Timer _hideTextTimer;

        /// <summary>
        /// Volatile because decoding callbacks read it without taking _objLocker.
        /// </summary>
        private volatile bool _disposed;

        public event Action FrameRendered;

        public event Action<Int32Size> OriginalFrameSizeChanged;

        /// <summary>
        /// Values that are not IVideoViewerInitParams, including null, are ignored, so clearing the
        /// property leaves the previous wiring in place.
        /// </summary>
        private static void OnVideoViewerParamsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            VideoFrameViewer viewer = obj as VideoFrameViewer;

            if (viewer == null)
                return;

            IVideoViewerInitParams viewerInitParams = args.NewValue as IVideoViewerInitParams;

            if (viewerInitParams == null)
                return;

            viewer._renderableCell.Initialize(viewerInitParams.GlobalRenderService);
            ViewerTitleInfoType viewerTitleInfoType = viewerInitParams.ViewerTitleParameters.ViewerTitleInfoType;
            bool isCalculateStatisticThroughTest = viewerTitleInfoType == ViewerTitleInfoType.StaticticCalculateTestParams;
            // && binds tighter than ||, so debug info is calculated for the test title type, or
            // when the configurator is running and has debug info enabled.
            bool calculateDebugInfo = isCalculateStatisticThroughTest ||
                ConfiguratorProcessChecker.IsConfiguratorRunning && ConfiguratorProcessChecker.AreDebugInfoCalculated;

            viewer.ViewerStatisticHolder.Initialize(viewer._renderableCell, viewerInitParams.GlobalRenderService);
            viewer.ViewerStatisticHolder.CalculateDebugInfo = calculateDebugInfo;
            // Only the test title type turns on debug statistics in the global render service; the
            // configurator case affects this viewer alone.
            viewerInitParams.GlobalRenderService.SetIsCalculateDebugStatistic(isCalculateStatisticThroughTest);

            IRtViewerInitParams rtViewerInitParams = args.NewValue as IRtViewerInitParams;

            if (rtViewerInitParams == null)
                return;

            // Motion rectangles are combined only when the device's own motion detection is
            // disabled; plain IVideoViewerInitParams leave the flag untouched.
            viewer._visualsRender.CombineMotionRects = !rtViewerInitParams.IsDeviceMdEnabled;
        }

        /// <summary>
        /// The setter also mirrors the value into _videoViewerInitParams, which the
        /// ViewerTransfromer lambdas read instead of calling GetValue.
        /// </summary>
        public IVideoViewerInitParams VideoViewerInitParams
        {
            get { return (IVideoViewerInitParams)GetValue(VideoViewerInitParamsProperty); }
            set
            {
                SetValue(VideoViewerInitParamsProperty, value);
                _videoViewerInitParams = value;
            }
        }

        /// <summary>
        /// No-op when the value is unchanged; switching zoom off also resets the zoom rectangle to
        /// empty before recalculating.
        /// </summary>
        public bool IsDigitalZoomActive
        {
            get { return _isDigitalZoomActive; }
            set
            {
                if (_isDigitalZoomActive == value)
                    return;

                _isDigitalZoomActive = value;
                if (!_isDigitalZoomActive)
                    _digitalZoomRect = ZoomRect.CreateEmpty();

                ApplyViewerRenderParams();
            }
        }

        /// <summary>
        /// Recalculates on every set, even with an equal rectangle; ApplyViewerRenderParams itself
        /// returns early when nothing differs.
        /// </summary>
        public ZoomRect DigitalZoomRect
        {
            get { return _digitalZoomRect; }
            set
            {
                _digitalZoomRect = value;
                ApplyViewerRenderParams();
            }
        }

        public ChannelDisplayModes DisplayMode
        {
            get { return _displayMode; }
            set
            {
                if(_displayMode == value)
                    return;
                
                _displayMode = value;
                ApplyViewerRenderParams();
            }
        }

        /// <summary>
        /// Stored only in RenderableCell; this control keeps no copy.
        /// </summary>
        public IppScaleQuality VisualizeQuality
        {
            get { return _renderableCell.ScaleQuality; }
            set { _renderableCell.ScaleQuality = value; }
        }

        /// <summary>
        /// Handlers are registered directly on the receiver, so they fire on whatever thread the
        /// receiver raises them.
        /// </summary>
        public event Action<DecodedVideoParams> DecodedVideoParamsChanged
        {
            add { _optimalDecodedVideoReceiver.AddDecodedVideoParamsChangedEvent(value); }
            remove { _optimalDecodedVideoReceiver.RemoveDecodedVideoParamsChangedEvent(value); }
        }

        public DecodedVideoParams DecodedVideoParamsOrDefault
        {
            get { return _optimalDecodedVideoReceiver.DecodedVideoParamsOrDefault; }
        }

        public PreviewImageHolder PreviewImageHolder { get; set; }

        /// <summary>
        /// Write-only from outside; read through IsDisableDublicateFramesRendering, which
        /// RenderableCell calls as a delegate.
        /// </summary>
        public bool EnableDublicateFramesRendering { private get; set; }

        /// <summary>
        /// Exceptions during construction are swallowed only in design mode, which can leave later
        /// fields such as _visualsRender null; at runtime they propagate.
        /// </summary>
        public VideoFrameViewer()
        {
            try
            {
                ViewerTransfromer = new ViewerTransfromer(() => _videoViewerInitParams?.FrameDecodingService);
                _optimalDecodedVideoReceiver.SetRenderableFrameDecodedEvent(OnRenderableFrameDecoded);
                _optimalDecodedVideoReceiver.AddDecodedVideoParamsChangedEvent(OnDecodedVideoParamsChanged);
                ViewerTransfromer.TransformerChanged += OnTransformerChanged;
                _renderableCell = new RenderableCell(this, IsDisableDublicateFramesRendering);
                _renderableCell.OriginalFrameSizeChanged += RenderableCellOnOriginalSizeChanged;

                _renderableCell.FrameRendered += OnFrameRendered;
                // The smoke-test handler is attached only when the marker requires it and detaches
                // itself after the first rendered frame.
                if (SmokeTestFrameRenderedFactMarker.IsCreateByRenderingIPrepRequired())
                    _renderableCell.FrameRendered += MarkSmokeTestFrameRenderedFact;
                _visualsRender = new VisualsRender(this);

                // Bilinear only when the debug flag asks for high quality;
                // GUIcommon.IsVisualizeLowQuality overrides either choice with Nn.
                IppScaleQuality visualizeQualityValue = DebugParams.Instance.DebugVisualizationParams.EnableHighIppScaleQuality
                                                ? IppScaleQuality.Bilinear
                                                : IppScaleQuality.NearestNeighbor;

                VisualizeQuality = GUIcommon.IsVisualizeLowQuality ? IppScaleQuality.Nn : visualizeQualityValue;
                // Stretch None with NaN Width and Height makes the control show the bitmap at its
                // own size; placement comes from Margin set in ApplyRenderSize.
                Stretch = Stretch.None;
                RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.LowQuality);

                Width = double.NaN;
                Height = double.NaN;

                _visualsRender.AddStandartVisuals();
            }
            catch (Exception)
            {
                if (SdkGui.IsInDesignMode)
                    return;
                
                throw;
            }
        }

        /// <summary>
        /// Returns false whenever EnableDublicateFramesRendering is set; otherwise it follows
        /// ViewerTextHolder.IsTextVisible.
        /// </summary>
        private bool IsDisableDublicateFramesRendering()
        {
            return EnableDublicateFramesRendering ? false : ViewerTextHolder.IsTextVisible;
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization; it
        /// posts Dispose to the UI thread and logs any failure.
        /// </summary>
        ~VideoFrameViewer()
        {
            try
            {
                Invoking.BeginInvokeIfRequired(() =>
                {
                    try
                    {
                        Dispose();
                    }
                    catch (Exception exception)
                    {
                        Logger.Error(exception, "Exception in ~VideoFrameViewer()");
                    }
                });
            }
            catch (Exception e)
            {
                Logger.Error(e, "Exception in ~VideoFrameViewer2()");
            }
        }

        /// <summary>
        /// Stores all four providers for StartReceivingVideo and applies render parameters first,
        /// so the receiver has request sizes before receiving starts.
        /// </summary>
        public void StartReceiveFrames(DecodedVideoProvider decodedVideoProvider, RealTimeFrameProviding.IRawFramesProvider rawFramesProvider,
            AdditionalDecodingInfo additionalDecodingInfo, IOptimalDecodedVideoCalculator optimalDecodedVideoCalculator)
        {
            _decodedVideoProvider = decodedVideoProvider;
            _rawFramesProvider = rawFramesProvider;
            _additionalDecodingInfo = additionalDecodingInfo;
            _optimalDecodedVideoCalculator = optimalDecodedVideoCalculator;
            ApplyViewerRenderParams();
            _optimalDecodedVideoReceiver.StartReceiveVideo(decodedVideoProvider, rawFramesProvider, additionalDecodingInfo, optimalDecodedVideoCalculator);
        }

        public void SetRequestVideoParams(RequestedVideoParams requestedVideoParams)
        {
            _optimalDecodedVideoReceiver.SetRequestVideoParams(requestedVideoParams);
        }

        /// <summary>
        /// Clears only the receiver's providers; the stored fields remain, so StartReceivingVideo
        /// can restart with them.
        /// </summary>
        public void StopReceiveFrames()
        {
            _optimalDecodedVideoReceiver.ClearProviders();
        }

        /// <summary>
        /// Returns silently unless StartReceiveFrames has stored all four providers.
        /// </summary>
        public void StartReceivingVideo(bool isVideoPlayed = true)
        {
            if (_decodedVideoProvider == null || _rawFramesProvider == null || _additionalDecodingInfo == null ||
                _optimalDecodedVideoCalculator == null)
                return;

            _optimalDecodedVideoReceiver.StartReceiveVideo(_decodedVideoProvider, _rawFramesProvider, _additionalDecodingInfo, _optimalDecodedVideoCalculator);
            
            // The Wait text is shown only for played video that has already visualized something.
            if (!isVideoPlayed || !_lastVisualizedTime.HasValue)
                return;

            Invoking.InvokeIfRequired(() => SetStatusText(Strings.GUI.VideoFrameViewer.Wait));
            _needShowWaitStatusText = true;
        }

        /// <summary>
        /// Uses the rotation of the stream currently being decoded; before any decoded params
        /// exist, it falls back to a stream with the PositionTracking role.
        /// </summary>
        public RotationModes GeActualRotationMode()
        {
            if (VideoViewerInitParams == null)
                return RotationModes.Original;

            DecodedVideoParams decodedVideoParams = _optimalDecodedVideoReceiver.DecodedVideoParamsOrDefault;

            if (decodedVideoParams == null)
            {
                StreamTypes defaultRoleResolution = VideoViewerInitParams.CameraStreamSettingsProvider
                    .GetAnyStreamTypeByRole(VideoViewerInitParams.ChannelId, CameraStreamRole.PositionTracking);
                return VideoViewerInitParams.CameraStreamSettingsProvider.GetStreamSettings(VideoViewerInitParams.ChannelId,
                        defaultRoleResolution).RotationMode;
            }

            return VideoViewerInitParams.CameraStreamSettingsProvider.GetStreamSettings(VideoViewerInitParams.ChannelId, decodedVideoParams.StreamType).RotationMode;
        }

        public void ClearVisualizators()
        {
            lock (_objLocker)
            {
                ViewerTransfromer.ClearLastTransformedFrame();
                _visualsRender.Clear();
            }
        }

        /// <summary>
        /// First tries a capture at frame resolution through a temporary transformer, marked true;
        /// on any failure it falls back to the last rendered image at display size, marked false,
        /// or throws GardalorException when none exists.
        /// </summary>
        public async Task<ScreenshotSource> GetScreenshotSourceAsync()
        {
            IViewerTransformer fullSizeViewerTransformer = null;

            try
            {
                fullSizeViewerTransformer = CreateTemporaryFullSizeViewerTransformer();
                Tuple<Bitmap, DateTime> bitmapAndTime = await _optimalDecodedVideoReceiver.CaptureLastFrameScreenAndTimeAsync(fullSizeViewerTransformer);

                using (Bitmap screenshotBitmap = bitmapAndTime.Item1)
                {
                    BitmapSource screenshotBitmapSource = BitmapImageUtils.BitmapSourceFromBitmap(screenshotBitmap);
                    DateTime screenshotTime = bitmapAndTime.Item2;
                    return new ScreenshotSource(screenshotBitmapSource, screenshotTime, true);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to get the last drawn frame in the original Permit, an attempt will be made to obtain a frame size under the display area.");
                DateTime frameDisplayedTime;
                BitmapSource frameUnderDisplayArea = _renderableCell.TryGetLastRenderedImage(out frameDisplayedTime);

                if (frameUnderDisplayArea == null)
                    throw new GardalorException("Could not get a drawn frame size under the display area");

                return new ScreenshotSource(frameUnderDisplayArea, frameDisplayedTime, false);
            }
            finally
            {
                // Runs on both paths; the null check covers a failure inside
                // CreateTemporaryFullSizeViewerTransformer itself.
                fullSizeViewerTransformer?.ClearTransformers();
            }
        }

        /// <summary>
        /// Unsubscribing before putting the flag means the flag is written for the first rendered
        /// frame only.
        /// </summary>
        private void MarkSmokeTestFrameRenderedFact()
        {
            _renderableCell.FrameRendered -= MarkSmokeTestFrameRenderedFact;
            SmokeTestFrameRenderedFactMarker.PutFlag(SmokeTestMarkRecord.Instance.ClientSessionCode);
        }

        /// <summary>
        /// Negative, NaN and infinite sizes become 0 and fractions are truncated.
        /// </summary>
        public void ProcessPlaceSizeChanged(double w, double h)
        {
            if(_disposed)
                return;
            
            if (w < 0 || double.IsNaN(w) || double.IsInfinity(w))
                w = 0;
            if (h < 0 || double.IsNaN(h) || double.IsInfinity(h))
                h = 0;

            var newWidth = (int)w;
            var newHeight = (int)h;
            // Changes of at most one pixel in both dimensions are ignored: from 800x600, a new
            // size of 801x600 is skipped, while 802x600 recalculates.
            if (Math.Abs(_containerSize.Height - newHeight) <= 1 && Math.Abs(_containerSize.Width - newWidth) <= 1)
                return;

            _containerSize = new Int32Size(newWidth, newHeight);
            ApplyViewerRenderParams();
        }

        /// <summary>
        /// Idempotent under _objLocker; unhooks every receiver and cell event before disposing the
        /// receiver, and disposes RenderableCell outside the lock.
        /// </summary>
        public void Dispose()
        {
            lock (_objLocker)
            {
                if (_disposed)
                    return;

                _disposed = true;

                _renderableCell.OriginalFrameSizeChanged -= RenderableCellOnOriginalSizeChanged;
                _renderableCell.FrameRendered -= OnFrameRendered;
                _visualsRender.Clear();
                // Posted to the UI thread, so this part runs after Dispose returns when it is
                // called from another thread.
                Invoking.BeginInvokeIfRequired(() => _visualsRender.ClearVisual(false));
                ViewerStatisticHolder.OnDecodedFirstFrame = null;
                ViewerStatisticHolder.ClearStatistics();
                _optimalDecodedVideoReceiver.RemoveDecodedVideoParamsChangedEvent(OnDecodedVideoParamsChanged);
                _optimalDecodedVideoReceiver.RemoveRenderableFrameDecodedEvent(OnRenderableFrameDecoded);
                _optimalDecodedVideoReceiver.ClearProviders();
                _optimalDecodedVideoReceiver.Dispose();
                
                if (ViewerTransfromer != null)
                    ViewerTransfromer.TransformerChanged -= OnTransformerChanged;
                
                ViewerTransfromer?.ClearTransformers();
            }

            _renderableCell.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The null checks cover a design-mode construction that ended before _visualsRender was
        /// assigned.
        /// </summary>
        public void ClearVisual()
        {
            _visualsRender?.ClearVisual(true);
        }

        public void ClearRects()
        {
            _visualsRender?.ClearRects();
        }

        public void AddVisual(Visual visual)
        {
            _visualsRender?.AddVisual(visual);
        }

        /// <summary>
        /// With the transformer disabled the flag passed on is true and existing rectangles stay;
        /// with it enabled, rectangles are cleared before the new event is drawn.
        /// </summary>
        public void ProcessMDdata(MotionDetectionEvent motionDetectionEvent)
        {
            var depictMovementlessRecord = !ViewerTransfromer.IsTranformerEnabled;

            if (!depictMovementlessRecord)
                ClearRects();
            
            _visualsRender.ProcessMDdata(depictMovementlessRecord, motionDetectionEvent);
        }

        public void ClearBufferingItems()
        {
            _renderableCell.ClearBufferingItems();
        }

        /// <summary>
        /// Exposes the overlay visuals held by VisualsRender as this Image's visual children, and
        /// reports 0 while _visualsRender is null.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                if (_visualsRender == null)
                {
                    return 0;
                }
                return _visualsRender.VisualChildrenCount;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visualsRender.GetVisualChild(index);
        }

        /// <summary>
        /// Central recalculation, triggered by size, zoom, mode, transformer, decoded-params and
        /// frame-size changes. It computes a render size for every enabled stream, requests
        /// resolutions, and then reapplies margin, rendering options and rotation only if the
        /// snapshot or the render size changed.
        /// </summary>
        private void ApplyViewerRenderParams()
        {
            if (VideoViewerInitParams == null || VideoViewerInitParams.ChannelId == Guid.Empty)
                return;

            RotationModes rotationMode = GeActualRotationMode();
            Guid channelId = VideoViewerInitParams.ChannelId;
            ICameraStreamSettingsProvider streamSettingsProvider = VideoViewerInitParams.CameraStreamSettingsProvider;
            List<StreamTypes> enabledStreamTypes = streamSettingsProvider.GetEnabledStreamTypes(channelId);

            // The decoded stream wins; before the first decoded params, a PositionTracking-role
            // stream is used.
            StreamTypes actualStreamType = _optimalDecodedVideoReceiver.DecodedVideoParamsOrDefault?.StreamType
                ?? streamSettingsProvider.GetAnyStreamTypeByRole(channelId, CameraStreamRole.PositionTracking);
            var streamsFrameStatOriginalResolutions = new CameraStreamResolutions<Int32Size>(Int32Size.Empty);
            var streamsFrameStatRenderedResolutions = new CameraStreamResolutions<Int32Size>(Int32Size.Empty);
            var streamsRenderResolutions = new CameraStreamResolutions<Int32Size>(Int32Size.Empty);

            foreach (StreamTypes streamType in enabledStreamTypes)
            {
                Int32Size streamFrameStatOriginalSize = ViewerSizeCalculator.GetFrameStatOriginalSize(streamType,
                    VideoViewerInitParams.CameraStreamsInfoService, VideoViewerInitParams.ChannelId);
                streamsFrameStatOriginalResolutions[streamType] = streamFrameStatOriginalSize;
                // Reads back the value just stored, so this starts as the stat size and is
                // replaced only when that size is Empty.
                Int32Size actualStreamFrameRenderedSize = streamsFrameStatOriginalResolutions[streamType];

                if (actualStreamFrameRenderedSize.IsEmpty)
                    actualStreamFrameRenderedSize = _streamRenderedOriginalFrameResolutions[streamType];

                streamsFrameStatRenderedResolutions[streamType] = actualStreamFrameRenderedSize;

                float aspectRatio;
                // The transformer's aspect ratio is used only when it is positive; for a 1920x1080
                // fallback the ratio is 1920/1080, about 1.78.
                if (ViewerTransfromer.HasAnyTransformers && ViewerTransfromer.IsTranformerEnabled)
                {
                    aspectRatio = ViewerTransfromer.GetTransformedAspectRatio();
                    if (aspectRatio <= 0)
                        aspectRatio = (float)actualStreamFrameRenderedSize.Width / actualStreamFrameRenderedSize.Height;
                }
                else
                {
                    aspectRatio = (float)actualStreamFrameRenderedSize.Width / actualStreamFrameRenderedSize.Height;
                }
                CameraStreamSettings cameraStreamSettings =
                    VideoViewerInitParams.CameraStreamSettingsProvider.GetStreamSettings(VideoViewerInitParams.ChannelId,
                        streamType);

                Int32Size resolutionToRequest = ViewerSizeCalculator.CalculateRenderSize(aspectRatio, _containerSize,
                    cameraStreamSettings.RotationMode, DisplayMode);
                streamsRenderResolutions[streamType] = resolutionToRequest;
            }

                        // Holds the initial Empty value when the actual stream is not among the
                        // enabled ones.
                        Int32Size renderSize = streamsRenderResolutions[actualStreamType];

            // An Empty render size, for example before the first container size arrives, only
            // resets the request to defaults and leaves margins and transforms as they were.
            if (renderSize.IsEmpty)
            {
                _optimalDecodedVideoReceiver.SetRequestVideoParams(RequestedVideoParams.Default);

                return;
            }

            // Requests are sent before the early return below, so the receiver gets them even when
            // the snapshot is unchanged.
            ApplyRequestSize(streamsFrameStatRenderedResolutions, streamsRenderResolutions);
            CameraStreamResolutions<Int32Size> renderedFrameResolutions = _streamRenderedOriginalFrameResolutions.GetCopy();
            var renderParams = new ViewerRenderParams(actualStreamType, renderedFrameResolutions, streamsFrameStatOriginalResolutions, _containerSize,
                DisplayMode, rotationMode, DigitalZoomRect);

            if (_adjustedRenderParams.Equals(renderParams) && renderSize == _actualRenderSize)
                return;

            _adjustedRenderParams = renderParams;
            ApplyRenderSize(renderSize);

            Int32Size scaledImageSize = CalculateScaledImageSize(actualStreamType, streamsFrameStatRenderedResolutions,
                streamsRenderResolutions, renderSize);
            _renderableCell.SetRenderingOptions(renderSize, scaledImageSize);
            TransformGroup rotateTransformGroup = ViewerTransformationCalculator.GetRotateTransform(rotationMode, _containerSize, renderSize);
            RenderTransform = rotateTransformGroup;
        }

        /// <summary>
        /// Without digital zoom the frame is scaled to the render size; with zoom, the stream's
        /// frame size is used, or the render size when that is Empty.
        /// </summary>
        private Int32Size CalculateScaledImageSize(StreamTypes actualStreamType, CameraStreamResolutions<Int32Size> streamFrameOriginalResolutions,
            CameraStreamResolutions<Int32Size> streamRenderResolutions, Int32Size actualRenderSize)
        {
            Int32Size frameOriginalSize = streamFrameOriginalResolutions[actualStreamType];

            if (frameOriginalSize.IsEmpty)
                frameOriginalSize = streamRenderResolutions[actualStreamType];

            if (!IsDigitalZoomActive)
                return actualRenderSize;

            return frameOriginalSize;
        }

        /// <summary>
        /// Starts from the render sizes and adjusts only PositionTracking-role streams; other
        /// streams keep their render size as the request.
        /// </summary>
        private void ApplyRequestSize(CameraStreamResolutions<Int32Size> streamOriginalFrameResolutions, CameraStreamResolutions<Int32Size> streamRenderResolutions)
        {
            CameraStreamResolutions<Int32Size> streamResolutionsToRequest = streamRenderResolutions.GetCopy();
            List<StreamTypes> cameraRoleStreamTypes =
                VideoViewerInitParams.CameraStreamSettingsProvider.GetAllStreamTypesByRole(
                   VideoViewerInitParams.ChannelId, CameraStreamRole.PositionTracking);
            bool isTrancformationEnabled = ViewerTransfromer.HasAnyTransformers && ViewerTransfromer.IsTranformerEnabled;

            foreach (StreamTypes streamType in cameraRoleStreamTypes)
            {
                if (isTrancformationEnabled)
                {
                    // With transformation on, a frame more than four times wider than the render
                    // width is requested at four times the render size. For a 3840x2160 frame and
                    // a 640-wide render: scale 0.5625, height (int)(360)*4 = 1440, request
                    // 2560x1440.
                    if (streamOriginalFrameResolutions[streamType].Width > streamRenderResolutions[streamType].Width * 4)
                    {
                        float scale = (float)streamOriginalFrameResolutions[streamType].Height / streamOriginalFrameResolutions[streamType].Width;
                        int streamResolutionHeight = (int)(streamRenderResolutions[streamType].Width * scale) * 4;
                        streamResolutionsToRequest[streamType] = new Int32Size(streamRenderResolutions[streamType].Width * 4, streamResolutionHeight);
                    }
                    else
                    {
                        // Otherwise the full frame is requested with each side rounded down to
                        // even, so 1921x1081 becomes 1920x1080.
                        streamResolutionsToRequest[streamType] = new Int32Size(streamOriginalFrameResolutions[streamType].Width / 2 * 2, streamOriginalFrameResolutions[streamType].Height / 2 * 2);
                    }
                }

                CameraStreamSettings cameraStreamSettings =
                    VideoViewerInitParams.CameraStreamSettingsProvider.GetStreamSettings(VideoViewerInitParams.ChannelId,
                        streamType);
                RotationModes rotationMode = cameraStreamSettings.RotationMode;
                bool is90DeegreeRotation = rotationMode.IsRotatedBy90();

                // Width and height are swapped for 90-degree rotations whether or not
                // transformation is on, since the stream is decoded unrotated.
                if (is90DeegreeRotation)
                {
                    streamResolutionsToRequest[streamType] = new Int32Size(streamResolutionsToRequest[streamType].Height,
                        streamResolutionsToRequest[streamType].Width);
                }
            }
            var optimalVideoParams = new RequestedVideoParams(streamResolutionsToRequest, DigitalZoomRect, isTrancformationEnabled);
            
            _optimalDecodedVideoReceiver.SetRequestVideoParams(optimalVideoParams);
        }

        /// <summary>
        /// Centers the control with equal margins: a 1000x600 container and an 800x450 render give
        /// 100 left and right and 75 top and bottom. A render larger than the container gives 0
        /// rather than a negative margin.
        /// </summary>
        private void ApplyRenderSize(Int32Size renderSize)
        {
            _actualRenderSize = renderSize;
            double leftMargin = ((_containerSize.Width - renderSize.Width) * 0.5);

            if (leftMargin < 0d)
                leftMargin = 0;
            
            double topMargin = ((_containerSize.Height - renderSize.Height) * 0.5);

            if (topMargin < 0d)
                topMargin = 0;
            
            Margin = new Thickness(leftMargin, topMargin, leftMargin, topMargin);
            ViewerTransfromer.SetTransformationSizes(renderSize.Width, renderSize.Height);
        }

        /// <summary>
        /// Builds a transformer sized for the frame's own resolution, from stream info or else the
        /// receiver's rendered frame size, for use by screenshots. Sizes are set on the new
        /// instance, so the live ViewerTransfromer keeps its own.
        /// </summary>
        private IViewerTransformer CreateTemporaryFullSizeViewerTransformer()
        {
            float aspectRatio = ViewerTransfromer.GetTransformedAspectRatio();
            RotationModes rotationMode = GeActualRotationMode();
            Int32Size frameOriginalSize = ViewerSizeCalculator.GetFrameStatOriginalSize(StreamTypes.None,
    VideoViewerInitParams.CameraStreamsInfoService, VideoViewerInitParams.ChannelId);
            
            if (frameOriginalSize.IsEmpty)
            {
                frameOriginalSize = _optimalDecodedVideoReceiver.GetRenderedFrameSize();
            }

            Int32Size renderSize;

            // A non-positive aspect ratio leaves the frame size as the render size.
            if (aspectRatio > 0)
                renderSize = ViewerSizeCalculator.CalculateRenderSize(aspectRatio, frameOriginalSize, rotationMode, DisplayMode);
            else
                renderSize = frameOriginalSize;

            bool needVideoTransformator = ViewerTransfromer.ActiveVideoTransformer != null && ViewerTransfromer.ActiveVideoTransformer.MustTransformScreenshot;

            if (needVideoTransformator)
            {
                var viewerTransfromer = new ViewerTransfromer(() => _videoViewerInitParams?.FrameDecodingService);
                viewerTransfromer.SetTransformationSizes(renderSize.Width, renderSize.Height);
                var sourceTransformers = new List<IVideoTransformer>() { (IVideoTransformer)ViewerTransfromer.ActiveVideoTransformer.Clone() };
                viewerTransfromer.SetTransformers(new ReadOnlyCollection<IVideoTransformer>(sourceTransformers));
                return viewerTransfromer;
            }

            // Without an active transformer that must transform screenshots, a transformer that
            // applies nothing is returned.
            return new EmptyViewerTransformer();
        }

        /// <summary>
        /// Null params are ignored; otherwise the recalculation is queued on the Dispatcher, so it
        /// runs on the UI thread where Margin and RenderTransform are set.
        /// </summary>
        private void OnDecodedVideoParamsChanged(DecodedVideoParams actualDecodedVideoParams)
        {
            if (actualDecodedVideoParams == null)
                return;
            
            Dispatcher.BeginInvoke(SDKCommon.DefaultPluginDispatcherPriority, new Action(ApplyViewerRenderParams));
        }

        /// <summary>
        /// Records the size under the current stream, or StreamTypes.None before any decoded
        /// params. It recalculates only when the size differs from the table captured at the last
        /// apply, which avoids reapplying on every unchanged frame.
        /// </summary>
        private void RenderableCellOnOriginalSizeChanged(Int32Size frameSize)
        {
            OriginalFrameSizeChanged?.Invoke(frameSize);
            StreamTypes actualStreamType = _optimalDecodedVideoReceiver.DecodedVideoParamsOrDefault?.StreamType ?? StreamTypes.None;
            _streamRenderedOriginalFrameResolutions[actualStreamType] = frameSize;
            Int32Size oldFrameSize = _adjustedRenderParams.StreamRenderedOriginalFrameResolutions[actualStreamType];
            Int32Size newFrameSize = _streamRenderedOriginalFrameResolutions[actualStreamType];

            if (oldFrameSize != newFrameSize)
                ApplyViewerRenderParams();
        }

        /// <summary>
        /// Raises FrameRendered, starts one 200 ms hide-text timer while text is visible, and saves
        /// a preview image when the holder asks for one.
        /// </summary>
        private void OnFrameRendered()
        {
            if (FrameRendered != null)
                FrameRendered();

            // The unlocked check skips the lock on most frames; the second check inside the lock
            // stops two threads from both creating a timer.
            if (ViewerTextHolder.IsTextVisible && _hideTextTimer == null)
            {
                lock (_objLocker)
                {
                    if (_hideTextTimer != null)
                        return;
                    _hideTextTimer = new Timer();
                    _hideTextTimer.Elapsed += HideTextTimerTick;
                    _hideTextTimer.Interval = 200;
                    _hideTextTimer.Start();
                }
            }

            if (PreviewImageHolder == null)
                return;
           
            if (!PreviewImageHolder.IsNeedUpdatePreviewImage())
                return;

            DateTime dt;
            BitmapSource bitmapSource = _renderableCell.TryGetLastRenderedImage(out dt);
            if (bitmapSource != null)
                PreviewImageHolder.SavePreviewImage(bitmapSource);
        }

        /// <summary>
        /// A null frame is still processed, so the transformer's no-frame output and the
        /// no-connection timing both run; the transformed frame is disposed once processing and
        /// overlay drawing finish.
        /// </summary>
        private void OnRenderableFrameDecoded(DecodedFrameStatus decodedStatus, FrameForVisualization frame)
        {
            if (_disposed)
                return;

            using (FrameForVisualization transformedFrame = GetTransformedFrame(frame))
            {
                ProcessOrdinalFrame(transformedFrame);
                _visualsRender.DrawBufferedCustomObjects();

            }
        }

        private FrameForVisualization GetTransformedFrame(FrameForVisualization frame)
        {
            if (frame == null)
            {
                return FrameForVisualization.FromVideoFrame(ViewerTransfromer.TryTransformWhenNoframes());
            }
            else
            {
                return frame.GetOrCreateTransformedVersion(ViewerTransfromer);
            }
        }

        /// <summary>
        /// Refreshes both timestamps, so showing status text counts as a visualization for the
        /// no-connection timer.
        /// </summary>
        private void SetStatusText(string info)
        {
            _lastVisualizedTime = DateTime.UtcNow;
            _visualsRender.LastDrawFrameTime = DateTime.UtcNow;
            ViewerTextHolder.SetText(info);
        }

        /// <summary>
        /// Frames pass the static-frame check, then the frame-less check, and only then are counted
        /// and queued for rendering.
        /// </summary>
        private void ProcessOrdinalFrame(FrameForVisualization frame)
        {
            if (_disposed)
                return;
            
            const int MaxSecondsWithoutFrame = 60;
            if (StaticFramesStatusText.UcmFlag)
                Invoking.InvokeIfRequired(() => SetStatusText(StaticFramesStatusText.UcmFrameText));
            else if (StaticFramesStatusText.FcmFlag)
                Invoking.InvokeIfRequired(() => SetStatusText(StaticFramesStatusText.FcmFrameText));

            // While either static-frame flag is set, each callback shows its text, clears
            // statistics and the cell, resets _lastVisualizedTime and renders nothing.
            if (StaticFramesStatusText.UcmFlag || StaticFramesStatusText.FcmFlag)
            {
                Invoking.InvokeIfRequired(() =>
                {
                    ViewerStatisticHolder.ClearStatistics();
                    _lastVisualizedTime = null;
                    _renderableCell.Clear();
                });

                return;
            }

            // Frame-less callbacks show the no-connection text once, for example 61 seconds after
            // the last visualization, then null the time so it is not shown again until something
            // new is shown.
            if (frame == null)
            {
                if (IsAutoDrawNoConnection && _lastVisualizedTime.HasValue &&
                    (DateTime.UtcNow - _lastVisualizedTime.Value).TotalSeconds > MaxSecondsWithoutFrame &&
                    !_needShowWaitStatusText)
                {
                    Invoking.InvokeIfRequired(() => SetStatusText(Strings.GUI.VideoFrameViewer.NoConnection));
                    _lastVisualizedTime = null;
                }

                _needShowWaitStatusText = false;
                return;
            }

            // Failures in statistics or queuing are logged here and not passed back to the
            // receiver.
            try
            {
                ViewerStatisticHolder.CalculateReceiveStatisticsAndChangeAvgDelay(frame);
                ClearStatisticsIfNeed(ref _lastFrameWidth, frame);
                ViewerStatisticHolder.CalculateDecodeStatistics(frame);
                _visualsRender.LastDrawFrameTime = frame.DecodedTime;
                DrawBufferedFrameRoutine(frame);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error displaying frame.ReceiveandDecodeFrame.");
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread: it stops and disposes the timer under the lock and nulls
        /// it so a later render can start a new one. It then hides the text on the UI thread.
        /// </summary>
        private void HideTextTimerTick(object sender, EventArgs e)
        {
            lock (_objLocker)
            {
                if (_hideTextTimer == null)
                    return;
                _hideTextTimer.Stop();
                _hideTextTimer.Dispose();
                _hideTextTimer = null;
            }

            Invoking.InvokeIfRequired(() =>
            {
                if (!ViewerTextHolder.IsTextVisible)
                    return;

                ViewerTextHolder.HideText();
            });
        }

        /// <summary>
        /// The timestamp is set before the disposed and container checks, so dropped frames still
        /// count as visualized for the no-connection timeout.
        /// </summary>
        private void DrawBufferedFrameRoutine(FrameForVisualization frame)
        {
            try
            {
                _lastVisualizedTime = DateTime.UtcNow;

                if (_disposed)
                    return;
                
                if (_containerSize.IsEmpty)
                    return;

                _renderableCell.EnqueueFrameToRendering(frame);
            }
            catch (Exception e)
            {
                Logger.Error(e, "DrawBufferedFrameRoutine");
            }
        }

        /// <summary>
        /// Any width change between two positive widths, such as 1280 to 1920, clears statistics
        /// and re-seeds receive statistics with this frame. A first frame or a zero width never
        /// clears; the current width, even 0, is always stored.
        /// </summary>
        private void ClearStatisticsIfNeed(ref int lastFrameWidth, FrameForVisualization frame)
        {
            if (lastFrameWidth > 0 && frame.FrameWidth > 0 && frame.FrameWidth != lastFrameWidth)
            {
                ViewerStatisticHolder.ClearStatistics();
                ViewerStatisticHolder.CalculateReceiveStatisticsAndChangeAvgDelay(frame);
            }

            lastFrameWidth = frame.FrameWidth;
        }

        /// <summary>
        /// Transformer changes alter the aspect ratio and request sizes, so everything is
        /// recalculated.
        /// </summary>
        private void OnTransformerChanged()
        {
            ApplyViewerRenderParams();
        }
    }
}
