/*
 * Holds timing statistics for one indexer test run: how many frames there were, the total time
 * they cover, the shortest and longest gap between neighbouring frames, and two derived values,
 * frames per second and the ratio of shortest to longest gap. The count-based constructor derives
 * the two values through Recalculate. The other constructor takes them as given. The + and /
 * operators combine instances field by field, and & merges two instances into an envelope and
 * recomputes the derived values.
 */
using System;

namespace Gardalor.GUI.Tests
{
    public class IndexatorTestAdditionalInfo
    {
        private int _count;
        private TimeSpan _interval;
        private TimeSpan _minFrameSpan;
        private TimeSpan _maxFrameSpan;
        private double _indexingRate;
        private double _frameRegularity;

        public int Count
        {
            get { return _count; }
        }

        public TimeSpan Interval
        {
            get { return _interval; }
        }

        public TimeSpan MinFrameSpan
        {
            get { return _minFrameSpan; }
        }

        public TimeSpan MaxFrameSpan
        {
            get { return _maxFrameSpan; }
        }

        public double IndexingRate
        {
            get { return _indexingRate; }
        }

        public double FrameRegularity
        {
            get { return _frameRegularity; }
        }

        /// <summary>
        /// The parameterless constructor is private, so only the operators below create empty
        /// instances and then fill the fields through object initializers or direct assignment.
        /// Until then every field is zero.
        /// </summary>
        private IndexatorTestAdditionalInfo()
        { }

        /// <summary>
        /// Stores the four raw measurements and then derives the rate and regularity. Recalculate
        /// must run last because it reads all four fields.
        /// </summary>
        public IndexatorTestAdditionalInfo(
            int count, TimeSpan interval, TimeSpan minSpan, TimeSpan maxSpan)
        {
            _count = count;
            _interval = interval;
            _minFrameSpan = minSpan;
            _maxFrameSpan = maxSpan;
            Recalculate();
        }

        /// <summary>
        /// Takes the derived values directly and leaves count and interval at zero, so nothing is
        /// recomputed and the two groups of fields need not agree.
        /// </summary>
        public IndexatorTestAdditionalInfo(
            TimeSpan minSpan, TimeSpan maxSpan, double indexingRate, double regularity)
        {
            _minFrameSpan = minSpan;
            _maxFrameSpan = maxSpan;
            _indexingRate = indexingRate;
            _frameRegularity = regularity;
        }

        /// <summary>
        /// Example: 50 frames over 10 s give 5 object/s, and gaps of 180 ms minimum and 240 ms
        /// maximum give regularity 0.75. A zero interval or a zero maximum gap yields NaN rather
        /// than a division result.
        /// </summary>
        private void Recalculate()
        {
            double intervalSpan = _interval.TotalSeconds;
            if (intervalSpan != 0D)
            {
                _indexingRate = (double)_count / intervalSpan;
            }
            else
            {
                _indexingRate = double.NaN;
            }

            double minSpan = _minFrameSpan.TotalMilliseconds;
            double maxSpan = _maxFrameSpan.TotalMilliseconds;
            if (maxSpan != 0D)
            {
                _frameRegularity = minSpan / maxSpan;
            }
            else
            {
                _frameRegularity = double.NaN;
            }
        }

        /// <summary>
        /// The rate is printed with three decimals and the regularity as a percentage. The frame
        /// spans are shown in seconds on a second line.
        /// </summary>
        public override string ToString()
        {
            string res = $"Inxexing Rate={IndexingRate:F3} object/s, Frame Regularity={FrameRegularity:P}";
            double minSpan = _minFrameSpan.TotalSeconds;
            double maxSpan = _maxFrameSpan.TotalSeconds;
            res += Environment.NewLine +
                $"Frame span: Min={minSpan:F3}s Max={maxSpan:F3}s";
            return res;
        }

        /// <summary>
        /// Adds every field, including the already derived rate and regularity, without
        /// recalculating. A sum of N infos divided by N with the / operator therefore gives the
        /// plain mean of each rate, not a rate recomputed from summed counts and intervals.
        /// </summary>
        public static IndexatorTestAdditionalInfo operator +(
            IndexatorTestAdditionalInfo x1,
            IndexatorTestAdditionalInfo x2)
        {
            IndexatorTestAdditionalInfo result = new IndexatorTestAdditionalInfo
            {
                _count = x1._count + x2._count,
                _interval = x1._interval + x2._interval,
                _minFrameSpan = x1._minFrameSpan + x2._minFrameSpan,
                _maxFrameSpan = x1._maxFrameSpan + x2._maxFrameSpan,
                _indexingRate = x1._indexingRate + x2._indexingRate,
                _frameRegularity = x1._frameRegularity + x2._frameRegularity,
            };
            return result;
        }

        /// <summary>
        /// Count uses integer division, so 7 / 2 gives 3. Time spans go through seconds and the
        /// ratios are divided in floating point.
        /// </summary>
        public static IndexatorTestAdditionalInfo operator /(
            IndexatorTestAdditionalInfo x1,
            int x2)
        {
            IndexatorTestAdditionalInfo result = new IndexatorTestAdditionalInfo
            {
                _count = x1._count / x2,
                _interval = TimeSpan.FromSeconds(x1._interval.TotalSeconds / x2),
                _minFrameSpan = TimeSpan.FromSeconds(x1._minFrameSpan.TotalSeconds / x2),
                _maxFrameSpan = TimeSpan.FromSeconds(x1._maxFrameSpan.TotalSeconds / x2),
                _indexingRate = x1._indexingRate / x2,
                _frameRegularity = x1._frameRegularity / x2,
            };
            return result;
        }

        /// <summary>
        /// Builds a worst-case envelope: the longer interval, the smaller count, the shorter
        /// minimum gap and the longer maximum gap. Rate and regularity are then recomputed from
        /// these, so both come out no higher than either input's values when all inputs are
        /// positive.
        /// </summary>
        public static IndexatorTestAdditionalInfo operator &(
            IndexatorTestAdditionalInfo x1,
            IndexatorTestAdditionalInfo x2)
        {
            IndexatorTestAdditionalInfo result = new IndexatorTestAdditionalInfo();

            if (x1._interval > x2._interval)
            {
                result._interval = x1._interval;
            }
            else
            {
                result._interval = x2._interval;
            }
            if (x1._count < x2._count)
            {
                result._count = x1._count;
            }
            else
            {
                result._count = x2._count;
            }
            if (x1._minFrameSpan < x2._minFrameSpan)
            {
                result._minFrameSpan = x1._minFrameSpan;
            }
            else
            {
                result._minFrameSpan = x2._minFrameSpan;
            }
            if (x1._maxFrameSpan > x2._maxFrameSpan)
            {
                result._maxFrameSpan = x1._maxFrameSpan;
            }
            else
            {
                result._maxFrameSpan = x2._maxFrameSpan;
            }
            result.Recalculate();
            return result;
        }

    }
}
