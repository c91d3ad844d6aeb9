using System;
using System.Collections.Generic;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Подсказка объекта: канал, местное время, смещение от начального объекта и описание индекса.
    /// </summary>
    internal class MotionObjectToolTipCreator : IMotionObjectToolTipCreator
    {
        private readonly GroupTrackingStepProcessor _stepProcessor;
        private readonly McIndexToolTipBuilder _indexToolTipBuilder;

        public MotionObjectToolTipCreator(GroupTrackingStepProcessor stepProcessor, McIndexToolTipBuilder indexToolTipBuilder)
        {
            _stepProcessor = stepProcessor ?? throw new ArgumentNullException(nameof(stepProcessor));
            _indexToolTipBuilder = indexToolTipBuilder ?? throw new ArgumentNullException(nameof(indexToolTipBuilder));
        }

        public string CreateToolTip(CrossCameraMotionObjectModel motionObject)
        {
            var offset = motionObject.TimeUtc - _stepProcessor.StartCrossCameraMotionObjectModel.CurrentPatternTime;
            var lines = new List<string>
            {
                motionObject.ChannelName,
                motionObject.TimeUtc.ToLocalTime().ToString("G"),
                (offset < TimeSpan.Zero ? "-" : "+") + offset.Duration().ToString(@"hh\:mm\:ss")
            };
            var indexDescription = _indexToolTipBuilder.Build(TotalIndexConverter.GetInstance().ToTotalIndex(motionObject.BaseMotionObject.VisualizeData.index));
            if (!string.IsNullOrEmpty(indexDescription))
            {
                lines.Add(indexDescription);
            }

            return string.Join(Environment.NewLine, lines);
        }
    }
}
