using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Gardalor.Archiving;
using Gardalor.Frames.Sound;
using Gardalor.GUI.Security.DigitalSignature;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Просмотрщик архива канала: показывает кадры архива, которые ему раздает сетка или проигрыватель.
    /// </summary>
    public class ArchiveViewer : VideoViewer, IPluginArchiveViewer
    {
        private bool _needBlackBackground = true;

        private ImageSource _watermark;

        private Tuple<Guid, DateTime> _eventAwaitingFrame;

        private readonly StackPanel _intervalSelector;

        public ArchiveViewer()
        {
            var signatureButton = new Button
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(4),
                DataContext = DigitalSignatureStatusPanelVm,
                Command = DigitalSignatureStatusPanelVm.ViewSignatureCommand
            };
            signatureButton.SetBinding(ContentProperty, new Binding(nameof(DigitalSignatureStatusPanelVm.Status)) { Converter = new SignatureStatusToTextConverter() });
            signatureButton.SetBinding(VisibilityProperty, new Binding(nameof(DigitalSignatureStatusPanelVm.IsSigned)) { Converter = new BooleanToVisibilityConverter() });
            RootElements.Add(signatureButton);

            _intervalSelector = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Bottom,
                Background = Brushes.White,
                DataContext = VisualTimeIntervalSelectorVm,
                Visibility = Visibility.Collapsed
            };
            foreach (string interval in new[] { nameof(IVisualTimeIntervalSelectorVm.IntervalStartLocalTime), nameof(IVisualTimeIntervalSelectorVm.IntervalEndLocalTime) })
            {
                var selector = new GUISDK.McDateTimeSelector { Margin = new Thickness(4) };
                selector.SetBinding(GUISDK.McDateTimeSelector.DateTimeLocalProperty, new Binding(interval));
                _intervalSelector.Children.Add(selector);
            }
            RootElements.Add(_intervalSelector);
        }

        public bool NeedBlackBackground
        {
            get { return _needBlackBackground; }
            set
            {
                _needBlackBackground = value;
                Background = value ? Brushes.Black : Brushes.Gray;
            }
        }

        public bool EnableDublicateFramesRendering { get; set; }

        /// <summary>
        /// Время архива (UTC), с которого идет воспроизведение.
        /// </summary>
        public DateTime PlayTime { get; private set; }

        public double Speed { get; private set; } = 1;

        public bool IsVideoPlaying { get; set; }

        public bool ShowingTimeInCaption { get; set; }

        public bool IsWaitFrameAfterDelayEnabled { get; private set; }

        public ImageSource Watermark => _watermark;

        /// <summary>
        /// Показан кадр архива с этим временем (UTC).
        /// </summary>
        public event Action<DateTime> FrameVisualized;

        public void GoToChannel(Guid channelId, DateTime time)
        {
            ChannelId = channelId;
            (InitParams as ArchiveViewerInitParams)?.SetChannelId(channelId);
            time = time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : time;
            PlayTime = time;
            ResetViewer();
            MoveToNearestVideoFrame(time);
        }

        public void StopArchiveIfNeeded()
        {
            IsVideoPlaying = false;
        }

        public void SetSpeed(double speed)
        {
            Speed = speed;
        }

        public void SetWatermark(ImageSource watermark)
        {
            _watermark = watermark;
        }

        public void ResetViewer()
        {
            ShowNoVideo();
        }

        public void SetNoDataFrame()
        {
            ShowNoVideo();
        }

        public void EnableWaitFrameAfterDelay()
        {
            IsWaitFrameAfterDelayEnabled = true;
        }

        public void DisableWaitFrameAfterDelay()
        {
            IsWaitFrameAfterDelayEnabled = false;
        }

        public void UpdateCaption()
        {
            ToolTip = ShowingTimeInCaption ? TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(PlayTime, DateTimeKind.Utc), TimelineTimeZone).ToString() : null;
        }

        /// <summary>
        /// Показывает кадр архива.
        /// </summary>
        public void ShowArchiveFrame(RawFrame frame)
        {
            ImageSource image = RtViewer.DecodeVideoFrame(frame);
            if (image == null)
            {
                return;
            }

            PlayTime = frame.TimeStamp;
            ShowFrame(image, frame.TimeStamp);
            UpdateCaption();
            FrameVisualized?.Invoke(frame.TimeStamp);

            if (_eventAwaitingFrame != null)
            {
                var awaitingEvent = _eventAwaitingFrame;
                _eventAwaitingFrame = null;
                VisualizeEventImmidiate(awaitingEvent.Item1, awaitingEvent.Item2);
            }
        }

        /// <summary>
        /// Визуализаторы модулей аналитики канала, которые рисуют событие на кадре.
        /// </summary>
        public List<PluginVisualiser> Visualizers { get; private set; } = new List<PluginVisualiser>();

        /// <summary>
        /// Тип события, показанного на кадре; Guid.Empty, если событие не показано.
        /// </summary>
        public Guid VisualizedEventTypeId { get; private set; }

        /// <summary>
        /// Показан ли кадр события: кадр есть, и он в пределах минуты от времени события.
        /// </summary>
        public bool IsNeedVisualizeEvent(DateTime eventTime)
        {
            eventTime = eventTime.Kind == DateTimeKind.Local ? eventTime.ToUniversalTime() : eventTime;
            return HasFrame && Math.Abs((PlayTime - eventTime).TotalMinutes) <= 1;
        }

        public void ReCreateVisualizers()
        {
            Visualizers = (InitParams as ArchiveViewerInitParams)?.ConstructAndGetVisualizers ?? new List<PluginVisualiser>();
        }

        /// <summary>
        /// Показывает событие на текущем кадре: рамку события поверх видео.
        /// </summary>
        public void VisualizeEventImmidiate(Guid eventTypeId, DateTime eventTime)
        {
            if (Visualizers.Count == 0)
            {
                ReCreateVisualizers();
            }

            VisualizedEventTypeId = eventTypeId;
            SetAdditionalLayer(new Border { BorderBrush = Brushes.Red, BorderThickness = new Thickness(2), IsHitTestVisible = false });
        }

        /// <summary>
        /// Показывает событие, как только придёт кадр; если кадр уже есть - сразу.
        /// </summary>
        public void VisualizeEventAfterFrameCame(Guid eventTypeId, DateTime eventTime)
        {
            VisualizedEventTypeId = Guid.Empty;
            SetAdditionalLayer(null);
            if (IsNeedVisualizeEvent(eventTime))
            {
                VisualizeEventImmidiate(eventTypeId, eventTime);
                return;
            }

            _eventAwaitingFrame = Tuple.Create(eventTypeId, eventTime);
        }

        /// <summary>
        /// Показывает кадр, который сетка архива раздала ячейке.
        /// </summary>
        public void FrameDistribute(EventArg<IFrameWithRequestId> frameArg)
        {
            RawFrame frame = (frameArg?.Value as FrameWithRequestId)?.frame?.FrameWrapper?.Frame;
            if (frame != null)
            {
                ShowArchiveFrame(frame);
            }
        }

        /// <summary>
        /// Обводит на кадре область <paramref name="position"/> (в долях размера кадра).
        /// </summary>
        public void DrawRect(Rect position)
        {
            var rectangle = new Rectangle { Stroke = Brushes.Red, StrokeThickness = 2 };
            var canvas = new Canvas { IsHitTestVisible = false };
            canvas.Children.Add(rectangle);
            canvas.SizeChanged += (sender, args) =>
            {
                Canvas.SetLeft(rectangle, position.X * canvas.ActualWidth);
                Canvas.SetTop(rectangle, position.Y * canvas.ActualHeight);
                rectangle.Width = position.Width * canvas.ActualWidth;
                rectangle.Height = position.Height * canvas.ActualHeight;
            };
            SetAdditionalLayer(canvas);
        }

        /// <summary>
        /// Звук архива просмотрщик не воспроизводит: начинать заново нечего.
        /// </summary>
        public void ReInitializeSound()
        {
        }

        /// <summary>
        /// Показанный кадр и его время для снимка.
        /// </summary>
        public Task<ScreenshotSource> GetScreenshotSourceAsync()
        {
            return Task.FromResult(new ScreenshotSource(CurrentFrameImage as BitmapSource, LastVideoComingFrameTime, true));
        }

        public DigitalSignatureStatusPanelVm DigitalSignatureStatusPanelVm { get; } = new DigitalSignatureStatusPanelVm();

        public IVisualTimeIntervalSelectorVm VisualTimeIntervalSelectorVm { get; } = new VisualTimeIntervalSelectorVm();

        public IArchiveViewerInitParams InitParams { get; private set; }

        public ArchiveViewerSettings ArchiveSettings { get; private set; }

        /// <summary>
        /// Часовой пояс шкалы времени и подписи кадра.
        /// </summary>
        public TimeZoneInfo TimelineTimeZone { get; private set; } = TimeZoneInfo.Local;

        public void Initialize(IArchiveViewerInitParams initParams)
        {
            InitParams = initParams;
        }

        public override void ApplySettings(VideoViewerSettings settings)
        {
            if (InitParams is CrossCameraTracking.CrossCameraTrackingViewerInitParams crossCameraInitParams && settings != null && settings.UseContextMenu)
            {
                var exportable = crossCameraInitParams.ArchiveExportable;
                settings.MenuActions.Add(new MenuAction
                {
                    Header = Localization.Strings.GUI.CrossCameraTracking.VideoExport,
                    Command = new GUISDK.Helpers.RelayCommand(o => exportable.StartArchiveExportWithChannelsAutoSelection(ChannelId, exportable.DateTimeUtcStart, exportable.DateTimeUtcEnd))
                });
            }
            base.ApplySettings(settings);
            ArchiveSettings = settings as ArchiveViewerSettings;
            _intervalSelector.Visibility = ArchiveSettings?.DisplayIntervalSelectionControl == true ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetTimelineTimeZone(TimeZoneInfo timeZone)
        {
            TimelineTimeZone = timeZone ?? TimeZoneInfo.Local;
            UpdateCaption();
        }

        public void StopAction(bool resetSpeed)
        {
            StopArchiveIfNeeded();
            if (resetSpeed)
            {
                SetSpeed(1);
            }
        }

        public void ClearViewer()
        {
            StopArchiveIfNeeded();
            ResetViewer();
        }

        /// <summary>
        /// Выделяет просмотрщик, чей архив сейчас показан.
        /// </summary>
        public void HighlightFragmentStrip()
        {
            IsSelected = true;
        }

        /// <summary>
        /// Показывает кадр, пришедший не из воспроизведения (например, кадр выгрузки); вызывается из любого потока.
        /// </summary>
        public void RepresentVideoFrame(FrameRef frameRef)
        {
            RawFrame frame = frameRef?.FrameWrapper?.Frame;
            if (frame == null)
            {
                return;
            }

            Dispatcher.BeginInvoke(new Action(() => ShowArchiveFrame(frame)));
        }

        /// <summary>
        /// Показывает ближайший к времени (UTC) кадр архива канала: первый в пределах минуты после него, иначе последний до него.
        /// </summary>
        public void MoveToNearestVideoFrame(DateTime utcTime)
        {
            PlayTime = utcTime;
            IArchiveProviderCreator archiveProvider = ArchiveSettings?.ArchiveProviderCreator;
            if (archiveProvider == null || ChannelId == Guid.Empty)
            {
                return;
            }

            RawFrame frame = archiveProvider.ReadArchiveFrames(ChannelId, utcTime, utcTime.AddMinutes(1)).FirstOrDefault()
                             ?? archiveProvider.ReadArchiveFrames(ChannelId, utcTime.AddMinutes(-1), utcTime).LastOrDefault();
            if (frame == null)
            {
                SetNoDataFrame();
                return;
            }

            ShowArchiveFrame(frame);
        }
    }
}
