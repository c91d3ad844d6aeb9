using System;
using System.Windows.Media;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Просмотрщик архива канала: показывает кадры архива, которые ему раздает сетка или проигрыватель.
    /// </summary>
    public class ArchiveViewer : VideoViewer
    {
        private bool _needBlackBackground = true;

        private ImageSource _watermark;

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

        public void GoToChannel(Guid channelId, DateTime time)
        {
            ChannelId = channelId;
            PlayTime = time;
            ResetViewer();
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
            ToolTip = ShowingTimeInCaption ? PlayTime.ToLocalTime().ToString() : null;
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
        }
    }
}
