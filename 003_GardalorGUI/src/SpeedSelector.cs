using System;
using System.Collections.Generic;

namespace Gardalor.GUI
{
    /// <summary>
    /// Скорости воспроизведения, которые выбирает ползунок по номеру.
    /// </summary>
    internal class SpeedSelector
    {
        private static readonly List<double> DefaultSpeeds = new List<double> { 0.125, 0.25, 0.5, 1, 2, 5, 10, 20, 40, 60 };

        private List<double> _speeds;

        /// <summary>
        /// Без списка (null) берутся скорости по умолчанию.
        /// </summary>
        public SpeedSelector(List<double> speeds)
        {
            SetSpeedList(speeds);
        }

        public void SetSpeedList(List<double> speeds)
        {
            _speeds = new List<double>(speeds ?? DefaultSpeeds);
        }

        public List<double> GetSpeeds()
        {
            return new List<double>(_speeds);
        }

        public double GetSpeedByIndex(int index)
        {
            return _speeds[index];
        }

        public int GetIndexBySpeed(double speed)
        {
            int index = _speeds.IndexOf(speed);
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(speed), speed, "Speed is not in the speed list");
            }

            return index;
        }
    }
}
