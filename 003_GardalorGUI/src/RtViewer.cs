using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gardalor.Config;
using Gardalor.DecoderService;
using Gardalor.Frames.Sound;
using Gardalor.GUI.Archive.Report.Export;
using Gardalor.GUI.Archive.Report.Export.Services;
using Gardalor.GUI.Sound;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Просмотрщик живого видео канала.
    /// </summary>
    public class RtViewer : VideoViewer, IPluginRtViewer
    {
        private readonly VideoFrameViewer _videoFrameViewer = new VideoFrameViewer { IsAutoDrawNoConnection = true };

        private readonly Guid _viewerId = Guid.NewGuid();

        private IRawFramesProvider _rawFramesProvider;

        private IOptimalDecodedVideoCalculator _optimalDecodedVideoCalculator;

        private readonly DigitalZoomLogic _digitalZoomLogic;

        private readonly MenuAction _digitalZoomMenuAction = new MenuAction { IsCheckable = true };

        private readonly PtzLogic _ptzLogic = new PtzLogic(new PtzState());

        private PTZControlPanel _ptzControlPanel;

        private PtzCommandPreparer _ptzCommandPreparer;

        private RealTimeCameraChannel _ptzChannel;

        private Action<RawChannelEvent> _ptzEventHandler;

        private Size _frameSize;

        private McSoundPlayer _soundPlayer;

        private IRawFramesProvider _soundFramesProvider;

        private OutputSoundTransmitter _outputSoundTransmitter;

        public RtViewer()
        {
            SetFrameCell(new Viewbox { Stretch = Stretch.Uniform, Child = _videoFrameViewer });
            _videoFrameViewer.FrameRendered += OnCellFrameRendered;
            _videoFrameViewer.ViewerTextHolder.TextChanged += OnCellTextChanged;
            SizeChanged += (sender, args) => _videoFrameViewer.ProcessPlaceSizeChanged(ActualWidth, ActualHeight);
            _digitalZoomLogic = new DigitalZoomLogic(new DigitalZoomParams(this, _videoFrameViewer, RootElements, _digitalZoomMenuAction));
            _digitalZoomMenuAction.Header = Localization.Strings.GUI.RTVideoViewer.DigitalZoomItem;
            _digitalZoomMenuAction.Command = new RelayCommand(_ => _digitalZoomLogic.ChangeDigitalZoomStatus());
            _digitalZoomLogic.NewDigitalZoomRect = OnNewDigitalZoomRect;
            _videoFrameViewer.OriginalFrameSizeChanged += size =>
            {
                _frameSize = new Size(size.Width, size.Height);
                _ptzCommandPreparer?.SetFrameSize(_frameSize);
            };
            PreviewKeyDown += (sender, args) =>
            {
                if (_ptzControlPanel != null)
                {
                    _ptzLogic.HandlePtzKey(args.Key);
                }
            };
            PreviewKeyUp += (sender, args) =>
            {
                if (_ptzControlPanel != null)
                {
                    _ptzLogic.CheckPtzf(args.Key);
                }
            };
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
            _outputSoundTransmitter = (InitParams as RtViewerInitParams)?.StartSoundTransmission();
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
            ClosePtzControl();
            StopSound();
            _outputSoundTransmitter?.StopTransmitSound();
            _outputSoundTransmitter = null;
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

        /// <summary>
        /// К пунктам сетки добавляются пункты вьюера: звук, снимок кадра, цифровое увеличение, управление PTZ, сценарии пользователя.
        /// </summary>
        public override void ApplySettings(VideoViewerSettings settings)
        {
            settings = settings ?? new VideoViewerSettings();
            if (InitParams?.IsSoundReceivingEnabled == true)
            {
                settings.MenuActions.Add(new SoundMenuAction
                {
                    Header = Localization.Strings.GUI.RTVideoViewer.SoundItem,
                    IsCheckable = true,
                    IsChecked = _soundPlayer != null,
                    Command = new RelayCommand(_ => SwitchSound())
                });
            }

            settings.MenuActions.Add(RtViewerContextMenuCreator.GetScreenshotMenuAction(new RelayCommand(_ => SaveScreenshot())));
            settings.MenuActions.Add(_digitalZoomMenuAction);
            if (InitParams?.IsPtzEnabled == true)
            {
                var ptzMenuAction = new MenuAction { IsChecked = _ptzControlPanel != null };
                RtViewerContextMenuCreator.FillPtzControlMenuAction(new RelayCommand(_ => SwitchPtzControl()), ptzMenuAction);
                settings.MenuActions.Add(ptzMenuAction);
            }
            if (InitParams is RtViewerInitParams rtViewerInitParams && rtViewerInitParams.UserScenarios.Count > 0)
            {
                var scenariosMenuAction = new MenuAction();
                RtViewerContextMenuCreator.GetUserScenariosActions(new RelayCommand(_ => scenariosMenuAction.Popup.IsOpen = true),
                    new RelayCommand(rtViewerInitParams.RunUserScenario), scenariosMenuAction, rtViewerInitParams.UserScenarios);
                settings.MenuActions.Add(scenariosMenuAction);
            }
            base.ApplySettings(settings);
        }

        /// <summary>
        /// Панель PTZ поверх кадра: команды панели и клавиатуры идут устройству канала, возможности устройства — в панель.
        /// </summary>
        private void SwitchPtzControl()
        {
            if (_ptzControlPanel != null || RealTimeCameraChannel == null)
            {
                ClosePtzControl();
                return;
            }

            _ptzChannel = RealTimeCameraChannel;
            var ptzCommandPreparer = _ptzCommandPreparer = new PtzCommandPreparer(PtzPriorityLevel.Normal, _viewerId, ChannelId) { VideoStreamType = StreamTypes.RealtimeMain };
            ptzCommandPreparer.SetFrameSize(_frameSize);
            ptzCommandPreparer.CommandPrepared += command => _ptzChannel?.SendPtzCommand(command);
            _ptzEventHandler = ptzEvent =>
            {
                if (ptzEvent is RawChEv_PtzCapabilities capabilitiesEvent)
                {
                    ptzCommandPreparer.SetCapabilities(capabilitiesEvent.Capabilities);
                }
            };
            _ptzChannel.PtzEventReceived += _ptzEventHandler;
            _ptzLogic.SetPtzPreparer(ptzCommandPreparer);
            _ptzControlPanel = new PTZControlPanel();
            _ptzControlPanel.SetPtzCommandPreparer(ptzCommandPreparer);
            RootElements.Add(_ptzControlPanel);
            Focusable = true;
            Focus();
            ptzCommandPreparer.QueryPtzCapabilities();
        }

        private void ClosePtzControl()
        {
            if (_ptzControlPanel == null)
            {
                return;
            }

            _ptzCommandPreparer.Stop();
            _ptzCommandPreparer = null;
            _ptzChannel.PtzEventReceived -= _ptzEventHandler;
            _ptzChannel = null;
            RootElements.Remove(_ptzControlPanel);
            _ptzControlPanel = null;
        }

        /// <summary>
        /// Звук канала приходит вместе с его кадрами; плеер играет звуковые кадры.
        /// </summary>
        private void SwitchSound()
        {
            if (_soundPlayer != null || _rawFramesProvider == null)
            {
                StopSound();
                return;
            }

            _soundPlayer = new McSoundPlayer(InitParams?.FrameDecodingService ?? new FrameDecodingService());
            _soundFramesProvider = _rawFramesProvider;
            _soundFramesProvider.NewRawFrame += OnNewSoundFrame;
            _soundPlayer.Play();
        }

        private void OnNewSoundFrame(object sender, NewRawFrameEventArgs e)
        {
            if (e.Frame.IsSoundFrame())
            {
                _soundPlayer?.SoundQueue.Enqueue(new FrameRef(new RawFrameWrapper(e.Frame)));
            }
        }

        private void StopSound()
        {
            if (_soundPlayer == null)
            {
                return;
            }

            _soundFramesProvider.NewRawFrame -= OnNewSoundFrame;
            _soundFramesProvider = null;
            _soundPlayer.Dispose();
            _soundPlayer = null;
        }

        /// <summary>
        /// Сохраняет показанный кадр в файл JPEG, который выбирает пользователь.
        /// </summary>
        private async void SaveScreenshot()
        {
            ScreenshotSource screenshot;
            try
            {
                screenshot = await _videoFrameViewer.GetScreenshotSourceAsync();
            }
            catch (GardalorException exception)
            {
                Logger.Error(exception, "RtViewer: no frame to save");
                return;
            }

            SaveFileDialogResult result = new SaveToFileDialogService().ShowDialog(new DialogParams
            {
                Title = Localization.Strings.GUI.ExpertGrid.SaveFrameItem,
                FileName = $"{InitParams?.ChannelName ?? ChannelId.ToString()} {screenshot.FrameTime.ToLocalTime():yyyy-MM-dd HH-mm-ss}.jpg",
                Filter = "JPEG|*.jpg"
            });
            if (!result.IsSuccessfully)
            {
                return;
            }

            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(screenshot.BitmapSource));
            using (FileStream stream = File.Create(result.SelectedFileName))
            {
                encoder.Save(stream);
            }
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
