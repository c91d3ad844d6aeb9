using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Просмотрщик живого видео канала.
    /// </summary>
    public class RtViewer : VideoViewer
    {
        private IRawFramesProvider _rawFramesProvider;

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

            _rawFramesProvider.NewRawFrame += OnNewRawFrame;
            _rawFramesProvider.Start();
        }

        public void StopChannel()
        {
            if (_rawFramesProvider != null)
            {
                _rawFramesProvider.NewRawFrame -= OnNewRawFrame;
                _rawFramesProvider.Stop();
                _rawFramesProvider = null;
            }
            ShowNoVideo();
        }

        private void OnNewRawFrame(object sender, NewRawFrameEventArgs e)
        {
            ImageSource image = DecodeVideoFrame(e.Frame);
            if (image == null)
            {
                return;
            }

            DateTime frameTime = e.Frame.TimeStamp;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ReferenceEquals(sender, _rawFramesProvider))
                {
                    ShowFrame(image, frameTime);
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
            base.Dispose();
        }
    }
}
