using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gardalor.Config;
using Gardalor.DecoderService;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Просмотрщик живого видео канала.
    /// </summary>
    public class RtViewer : VideoViewer
    {
        private readonly VideoFrameViewer _videoFrameViewer = new VideoFrameViewer { IsAutoDrawNoConnection = true };

        private readonly Guid _viewerId = Guid.NewGuid();

        private IRawFramesProvider _rawFramesProvider;

        private IOptimalDecodedVideoCalculator _optimalDecodedVideoCalculator;

        private readonly DigitalZoomLogic _digitalZoomLogic;

        public RtViewer()
        {
            SetFrameCell(new Viewbox { Stretch = Stretch.Uniform, Child = _videoFrameViewer });
            _videoFrameViewer.FrameRendered += OnCellFrameRendered;
            _videoFrameViewer.ViewerTextHolder.TextChanged += OnCellTextChanged;
            SizeChanged += (sender, args) => _videoFrameViewer.ProcessPlaceSizeChanged(ActualWidth, ActualHeight);
            _digitalZoomLogic = new DigitalZoomLogic(new DigitalZoomParams(this, _videoFrameViewer, RootElements, new MenuAction { IsCheckable = true }));
            _digitalZoomLogic.NewDigitalZoomRect = OnNewDigitalZoomRect;
        }

        public DigitalZoomLogic DigitalZoomLogic => _digitalZoomLogic;

        /// <summary>
        /// Без параметров инициализации ячейка не пересчитывает запрос видео: прямоугольник увеличения передаётся в запрос здесь.
        /// </summary>
        private void OnNewDigitalZoomRect(ZoomRect zoomRect)
        {
            if (_videoFrameViewer.VideoViewerInitParams == null)
            {
                _videoFrameViewer.SetRequestVideoParams(new RequestedVideoParams(new CameraStreamResolutions<Int32Size>(Int32Size.Empty), zoomRect, false));
            }
        }

        /// <summary>
        /// Ячейка, в которой рисуются кадры канала.
        /// </summary>
        public VideoFrameViewer VideoFrameViewer => _videoFrameViewer;

        public RealTimeCameraChannel RealTimeCameraChannel { get; private set; }

        public bool IsVideoPlaying => _rawFramesProvider != null;

        public IRtViewerInitParams InitParams { get; private set; }

        /// <summary>
        /// Каналы живого видео, в которых вьюер ищет канал, не данный в параметрах инициализации.
        /// </summary>
        public IRtChannelsProvider RtChannelsProvider { get; set; }

        public void Initialize(IRtViewerInitParams initParams)
        {
            InitParams = initParams;
            if (initParams?.GlobalRenderService != null && initParams.CameraStreamSettingsProvider != null)
            {
                _videoFrameViewer.VideoViewerInitParams = initParams;
            }
        }

        public void GoToChannel(Guid channelId)
        {
            RealTimeCameraChannel channel = InitParams?.RealTimeCameraChannel;
            if (channel == null || channel.ChDef.Id != channelId)
            {
                channel = RtChannelsProvider?.GetRealTimeCameraChannel(channelId);
            }

            ChannelId = channelId;
            StartChannel(channel);
        }

        public void StartChannel(RealTimeCameraChannel realTimeCameraChannel)
        {
            StopChannel();
            RealTimeCameraChannel = realTimeCameraChannel;
            if (realTimeCameraChannel == null)
            {
                return;
            }

            ChannelId = realTimeCameraChannel.ChDef.Id;
            _rawFramesProvider = realTimeCameraChannel.RawFramesProvider;
            if (_rawFramesProvider == null)
            {
                ShowNoVideo();
                return;
            }

            var decodedVideoProvider = new DecodedVideoProvider();
            _optimalDecodedVideoCalculator = CreateOptimalDecodedVideoCalculator(decodedVideoProvider);
            var additionalDecodingInfo = new AdditionalDecodingInfo(InitParams?.FrameDecodingService ?? new FrameDecodingService(), _viewerId);
            _videoFrameViewer.StartReceiveFrames(decodedVideoProvider, _rawFramesProvider, additionalDecodingInfo, _optimalDecodedVideoCalculator);
        }

        public void StopChannel()
        {
            if (_rawFramesProvider != null)
            {
                _videoFrameViewer.StopReceiveFrames();
                _rawFramesProvider = null;
            }
            _optimalDecodedVideoCalculator?.Dispose();
            _optimalDecodedVideoCalculator = null;
            _videoFrameViewer.ClearBufferingItems();
            _videoFrameViewer.Source = null;
            ShowNoVideo();
        }

        private IOptimalDecodedVideoCalculator CreateOptimalDecodedVideoCalculator(DecodedVideoProvider decodedVideoProvider)
        {
            IRtViewerInitParams initParams = InitParams;
            if (initParams?.CameraStreamSettingsProvider == null || initParams.CameraStreamsInfoService == null)
            {
                return null;
            }

            var videoFormats = new Dictionary<StreamTypes, VideoStreamFormats>();
            foreach (StreamTypes streamType in new[] { StreamTypes.RealtimeMain, StreamTypes.RealtimeAdditional })
            {
                videoFormats[streamType] = initParams.GetVideoFormat(streamType);
            }
            var videoParams = new RealtimeVideoParams(ChannelId, decodedVideoProvider, initParams.CameraStreamSettingsProvider, videoFormats,
                initParams.IsUseH264GpuDecoding, _videoFrameViewer.VisualizeQuality);
            return new RealtimeOptimalDecodedVideoCalculator(videoParams,
                CameraStreamSizeProvider.CreateRtStreamSizeProvider(ChannelId, initParams.CameraStreamsInfoService));
        }

        private void OnCellFrameRendered()
        {
            ShowCellFrame(DateTime.UtcNow);
        }

        private void OnCellTextChanged()
        {
            ViewerTextHolder textHolder = _videoFrameViewer.ViewerTextHolder;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (textHolder.IsTextVisible)
                {
                    SetStatusText(textHolder.Text);
                }
                else if (_rawFramesProvider != null)
                {
                    ShowCellFrame(LastVideoComingFrameTime);
                }
            }));
        }

        /// <summary>
        /// Декодирует кадр MJPEG; кадры других форматов не показываются.
        /// </summary>
        internal static ImageSource DecodeVideoFrame(RawFrame frame)
        {
            if (!(frame is RawMJPEGFrame) || frame.Data == null)
            {
                return null;
            }

            try
            {
                using (var stream = new MemoryStream(frame.Data.GetBytesCopy()))
                {
                    var decoder = new JpegBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                    BitmapSource bitmap = decoder.Frames[0];
                    bitmap.Freeze();
                    return bitmap;
                }
            }
            catch (Exception exception) when (exception is NotSupportedException || exception is FileFormatException || exception is IOException)
            {
                Logger.Error(exception, "RtViewer: undecodable MJPEG frame");
                return null;
            }
        }

        public override void Dispose()
        {
            StopChannel();
            _videoFrameViewer.FrameRendered -= OnCellFrameRendered;
            _videoFrameViewer.ViewerTextHolder.TextChanged -= OnCellTextChanged;
            _digitalZoomLogic.ClearZoomLogic();
            _videoFrameViewer.Dispose();
            base.Dispose();
        }
    }
}
