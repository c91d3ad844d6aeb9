/*
 * Time steps measured in days, where 1 is one day: Hour12 is 0.5 and Hour1 is 1/24, and minute
 * steps follow from 1440 minutes per day, so Minuts8 is 1/180 (1440 / 180 = 8).
 */
namespace Gardalor.GUI
{
    internal static class DeltaHolderType
    {
        public const double DayFour = 4;
        public const double DayThree = 3;
        public const double DayTwo = 2;
        public const double DayTwoHalf = 2.5;
        public const double DayOne = 1;
        public const double DayOneHalf = 1.5;
        public const double Hour12 = 0.5;
        public const double Hour6 = 0.25;
        /// <summary>
        /// Written as 1 / 6.0, not 1 / 6, because integer division would give 0.
        /// </summary>
        public const double Hour4 = 1 / 6.0;
        public const double Hour2 = 1 / 12.0;
        public const double Hour1 = 1 / 24.0;
        public const double Minuts30 = 1 / 48.0;
        public const double Minuts15 = 1 / 96.0;
        public const double Minuts10 = 1 / 144.0;
        public const double Minuts8 = 1 / 180.0;
        public const double Minuts6 = 1 / 240.0;
        public const double Minuts5 = 1 / 288.0;
        public const double Minuts4 = 1 / 360.0;
        public const double Minuts2 = 1 / 720.0;
    }
}
