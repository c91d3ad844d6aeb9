/*
 * Pairs an action type with an integer intensity and maps that intensity onto one of six archive
 * speeds in bands 14.2 wide, with zero and out-of-band values handled separately.
 */
using System;
using Gardalor.InputControllers.Actions;

namespace Gardalor.GUI.InputControllers
{
    public class ActivatedAction
    {
        public readonly ActionTypeBase ActionType;
        public int Intensity;

        /// <summary>
        /// Set from Environment.TickCount when the object is created; nothing in this class updates
        /// it later.
        /// </summary>
        public int LastTimeIntensityChanged = Environment.TickCount;

        private readonly double[] _archiveSpeeds = new double[]
            {
                1, 2, 5, 10, 20, 60
            };

        private const double IntensityToArchiveSpeedGradation = 14.2;
        private const double ZeroArchiveSpeed = 0;
        private const double MaximumArchiveSpeed = 120;

        public ActivatedAction(ActionTypeBase actionTypeBase)
        {
            ActionType = actionTypeBase;
        }

        public ActivatedAction(ActionTypeBase actionTypeBase, int intensity)
        {
            ActionType = actionTypeBase;
            Intensity = intensity;
        }

        public double ArchiveSpeedFromIntensity
        {
            get
            {
                // Zero is handled first because each band below excludes its left limit.
                if (Intensity == 0) return ZeroArchiveSpeed;

                // Bands are (i*14.2, (i+1)*14.2]; for example, Intensity 30 falls in (28.4, 42.6],
                // so i=2 and the speed is 5.
                for (int i = 0; i < 6; i++)
                {
                    double leftLimit = i * IntensityToArchiveSpeedGradation;
                    double rightLimit = (i + 1) * IntensityToArchiveSpeedGradation;

                    if (Intensity > leftLimit && Intensity <= rightLimit)
                    {
                        return _archiveSpeeds[i];
                    }
                }

                // Reached for intensities above 85.2 and also for negative ones, since no band
                // admits them.
                return MaximumArchiveSpeed;
            }
        }
    }
}
