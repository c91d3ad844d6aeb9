using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Связывает выбор объекта в ячейке сетки с запуском межкамерного сопровождения.
    /// </summary>
    public class CrossCameraTrackingInGridController
    {
        /// <summary>
        /// Объекты, найденные в пределах этого времени от кадра, считаются объектами кадра.
        /// </summary>
        public static readonly TimeSpan FrameSearchWindow = TimeSpan.FromSeconds(5);

        private readonly ICrossCameraTrackingService _crossCameraTrackingService;

        public event CrossCameraTrackingStarted CrossCameraTrackingStarted;

        public CrossCameraTrackingInGridController(ICrossCameraTrackingService crossCameraTrackingService)
        {
            _crossCameraTrackingService = crossCameraTrackingService ?? throw new ArgumentNullException(nameof(crossCameraTrackingService));
        }

        public List<Pattern> FindPatternsInFrame(Guid channelId, DateTime timeUtc)
        {
            return _crossCameraTrackingService
                .FindMotionObjects(new List<Guid> { channelId }, timeUtc - FrameSearchWindow, timeUtc + FrameSearchWindow)
                .OrderBy(p => Math.Abs((p.CurrentPatternTime - timeUtc).Ticks))
                .ToList();
        }

        public void StartTracking(CrossCameraStartData startData)
        {
            CrossCameraTrackingStarted?.Invoke(startData);
        }
    }
}
