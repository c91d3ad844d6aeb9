using System;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Найденный объект движения с именем его канала.
    /// </summary>
    public class CrossCameraMotionObjectModel
    {
        public CrossCameraMotionObjectModel(Pattern baseMotionObject, string channelName)
        {
            BaseMotionObject = baseMotionObject ?? throw new ArgumentNullException(nameof(baseMotionObject));
            ChannelName = channelName;
        }

        public Pattern BaseMotionObject { get; }

        public Guid Id => BaseMotionObject.Id;

        public Guid ChannelId => BaseMotionObject.ChannelId;

        public DateTime TimeUtc => BaseMotionObject.CurrentPatternTime;

        public string ChannelName { get; }
    }
}
