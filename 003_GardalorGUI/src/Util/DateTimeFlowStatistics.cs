using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Util
{
    public class DateTimeFlowStatistics
    {
        private readonly double _windowMs;
        private readonly int _minCount;
        private readonly int _maxCount;
        private readonly Queue<DateTime> _times = new Queue<DateTime>();
        private readonly object _lock = new object();

        public DateTimeFlowStatistics(double windowMs, int minCount, int maxCount)
        {
            _windowMs = windowMs;
            _minCount = Math.Max(2, minCount);
            _maxCount = Math.Max(_minCount, maxCount);
        }

        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return _times.Count;
                }
            }
        }

        public double Avg
        {
            get
            {
                lock (_lock)
                {
                    if (_times.Count < _minCount)
                        return 0;
                    return (_times.Last() - _times.Peek()).TotalMilliseconds / (_times.Count - 1);
                }
            }
        }

        public double Max => Intervals().DefaultIfEmpty(0).Max();

        public double Min => Intervals().DefaultIfEmpty(0).Min();

        public void Add(DateTime time)
        {
            lock (_lock)
            {
                _times.Enqueue(time);
                while (_times.Count > _maxCount || (time - _times.Peek()).TotalMilliseconds > _windowMs)
                {
                    _times.Dequeue();
                }
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _times.Clear();
            }
        }

        private List<double> Intervals()
        {
            lock (_lock)
            {
                var intervals = new List<double>();
                if (_times.Count < _minCount)
                    return intervals;
                DateTime? previous = null;
                foreach (var time in _times)
                {
                    if (previous.HasValue)
                        intervals.Add((time - previous.Value).TotalMilliseconds);
                    previous = time;
                }
                return intervals;
            }
        }
    }
}
