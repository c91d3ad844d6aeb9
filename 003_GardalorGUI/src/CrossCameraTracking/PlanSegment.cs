using System;
using System.Collections.Generic;
using System.Windows;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Участок траектории объекта на одном плане (Guid.Empty — камеры не на плане): точки камер по порядку прохода.
    /// </summary>
    public class PlanSegment : IDataLicensePlateSurrogate
    {
        private readonly List<Point> _points = new List<Point>();

        public PlanSegment(Guid planId)
        {
            PlanId = planId;
        }

        public Guid PlanId { get; }

        public List<Pattern> Patterns { get; } = new List<Pattern>();

        public Guid GetPlanId()
        {
            return PlanId;
        }

        public List<Point> GetPoints()
        {
            return _points;
        }

        internal void Add(Pattern pattern, Point? point)
        {
            Patterns.Add(pattern);
            if (point.HasValue && (_points.Count == 0 || _points[_points.Count - 1] != point.Value))
            {
                _points.Add(point.Value);
            }
        }
    }
}
