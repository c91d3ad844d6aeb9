/*
 * Steps a time-scale delta, measured in days, through a list of values: increasing moves to the
 * first listed value larger than the current one, and decreasing moves to the last one smaller.
 * Both steps return false and leave the delta unchanged at the ends.
 */
using System.Linq;

namespace Gardalor.GUI
{
    internal class DeltaHolder
    {
        private const double DeltaDefaultInDays = 0.041666666666666664;

        private readonly double[] _deltaValuesArray;

        public double DeltaInDays { get; set; } = DeltaDefaultInDays;

        /// <summary>
        /// The default list is ascending and contains the default value, so a new holder starts on
        /// its fourth entry.
        /// </summary>
        public DeltaHolder()
        {
            _deltaValuesArray = new[]
            {
                0.003472222222222222,
                0.010416666666666666,
                0.020833333333333332,
                DeltaDefaultInDays,
                0.08333333333333333,
                0.16666666666666666,
                0.25,
                0.5,
                1d,
                1.5,
                2d,
                2.5,
                3d,
                4d
            };
        }

        /// <summary>
        /// Keeps the caller's array without copying it; currentIndex must be inside the array or
        /// the indexer throws, and stepping expects the values in ascending order.
        /// </summary>
        public DeltaHolder(double[] deltaValuesInDaysArray, int currentIndex)
        {
            _deltaValuesArray = deltaValuesInDaysArray;
            DeltaInDays = _deltaValuesArray[currentIndex];
        }

        /// <summary>
        /// Example: from the default, the first larger entry is 0.0833…, so it moves there; at 4
        /// nothing is larger and it returns false. A DeltaInDays value that isn't in the list moves
        /// to its nearest larger neighbour.
        /// </summary>
        public bool TryIncrease()
        {
            foreach (var delta in _deltaValuesArray)
            {
                if (delta > DeltaInDays)
                {
                    DeltaInDays = delta;
                    return true;
                }
            }

            return false;
        }

        public bool TryDecrease()
        {
            foreach (var delta in _deltaValuesArray.Reverse())
            {
                if (delta < DeltaInDays)
                {
                    DeltaInDays = delta;
                    return true;
                }
            }

            return false;
        }
    }
}
