using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Складывает видео выбранных объектов в один ролик: архив камеры каждого объекта от его появления
    /// до появления следующего; первый объект — с запасом до него, последний — после него.
    /// </summary>
    internal class CrossCameraArchiveIntervalsComposer : ICrossCameraArchiveIntervalsComposer
    {
        public static readonly TimeSpan ObjectMargin = TimeSpan.FromSeconds(5);

        private readonly ICrossCameraTrackingService _crossCameraTrackingService;

        public CrossCameraArchiveIntervalsComposer(ICrossCameraTrackingService crossCameraTrackingService)
        {
            _crossCameraTrackingService = crossCameraTrackingService ?? throw new ArgumentNullException(nameof(crossCameraTrackingService));
        }

        public List<IOrderingInterval> ComposeArchiveIntervals(List<Pattern> objects)
        {
            var ordered = objects.OrderBy(o => o.CurrentPatternTime).ToList();
            var intervals = new List<OrderingInterval>();
            for (int i = 0; i < ordered.Count; i++)
            {
                var current = ordered[i];
                var end = i + 1 < ordered.Count ? ordered[i + 1].CurrentPatternTime : current.CurrentPatternTime + ObjectMargin;
                var last = intervals.LastOrDefault();
                if (last != null && last.ChannelId == current.ChannelId)
                {
                    last.DateTimeUtcEnd = end;
                    continue;
                }

                var start = last?.DateTimeUtcEnd ?? GetFirstStart(current);
                if (end > start)
                {
                    intervals.Add(new OrderingInterval(current.ChannelId, start, end));
                }
            }

            return intervals.Cast<IOrderingInterval>().ToList();
        }

        private DateTime GetFirstStart(Pattern first)
        {
            var start = first.CurrentPatternTime - ObjectMargin;
            var archiveStart = _crossCameraTrackingService.GetArchiveStartTime(new List<Guid> { first.ChannelId });
            return archiveStart.HasValue && archiveStart.Value > start ? archiveStart.Value : start;
        }
    }
}
