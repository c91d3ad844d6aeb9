using System;
using System.Windows;
using Gardalor.Archiving;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Объект движения в кадре архива канала: образец для межкамерного сопровождения.
    /// </summary>
    public class Pattern
    {
        public Pattern(Guid id, Guid channelId, DateTime timeUtc, Rect motionObjectRect)
        {
            Id = id;
            ChannelId = channelId;
            CurrentPatternTime = timeUtc;
            MotionObjectRect = motionObjectRect;
            VisualizeData = new FramePartLink { id = id, GroupId = id, srcid = channelId, ChannelId = channelId, timestmp = timeUtc };
        }

        public Guid Id { get; }

        public Guid ChannelId { get; }

        public DateTime CurrentPatternTime { get; }

        /// <summary>
        /// Прямоугольник объекта в долях кадра.
        /// </summary>
        public Rect MotionObjectRect { get; }

        public FramePartLink VisualizeData { get; }

        public FramePartLink VisualizeAsFramePartLink()
        {
            return VisualizeData;
        }
    }
}
