using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Util
{
    public class DoubleFlowStatistics
    {
        private readonly double _windowMs;
        private readonly int _minCount;
        private readonly int _maxCount;
        private readonly Queue<KeyValuePair<DateTime, double>> _values = new Queue<KeyValuePair<DateTime, double>>();
        private readonly object _lock = new object();

        public DoubleFlowStatistics(double windowMs, int minCount, int maxCount)
        {
            _windowMs = windowMs;
            _minCount = Math.Max(1, minCount);
            _maxCount = Math.Max(_minCount, maxCount);
        }

        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return _values.Count;
                }
            }
        }

        public int MaxElementsCount => _maxCount;

        public double Avg => Values().DefaultIfEmpty(0).Average();

        public double Max => Values().DefaultIfEmpty(0).Max();

        public double Min => Values().DefaultIfEmpty(0).Min();

        public void Add(double value)
        {
            Add(value, DateTime.UtcNow);
        }

        public void Add(double value, DateTime time)
        {
            lock (_lock)
            {
                _values.Enqueue(new KeyValuePair<DateTime, double>(time, value));
                while (_values.Count > _maxCount || (time - _values.Peek().Key).TotalMilliseconds > _windowMs)
                {
                    _values.Dequeue();
                }
            }
        }

        public bool IsStatisticsActual(int maxAgeMs)
        {
            return IsStatisticsActual(maxAgeMs, DateTime.UtcNow);
        }

        public bool IsStatisticsActual(int maxAgeMs, DateTime nowUtc)
        {
            lock (_lock)
            {
                return _values.Count >= _minCount && (nowUtc - _values.Last().Key).TotalMilliseconds <= maxAgeMs;
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _values.Clear();
            }
        }

        private List<double> Values()
        {
            lock (_lock)
            {
                return _values.Count < _minCount ? new List<double>() : _values.Select(pair => pair.Value).ToList();
            }
        }
    }
}
