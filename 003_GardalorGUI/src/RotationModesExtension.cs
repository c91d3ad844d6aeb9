/*
 * Maps RotationModes to a quarter-turn test and to a signed rotation angle in degrees.
 */
using Gardalor.Config;

namespace Gardalor.GUI
{
    internal static class RotationModesExtension
    {
        public static bool IsRotatedBy90(this RotationModes rotationMode)
        {
            return rotationMode == RotationModes.Mode90 || rotationMode == RotationModes.Mode270;
        }
        public static double GetRotationAngle(this RotationModes rotationMode) {
            switch(rotationMode)
            {
                case RotationModes.Mode90:
                    return 90;
                case RotationModes.Mode180:
                    return 180;
                case RotationModes.Mode270:
                    // 270 is returned as -90, the same orientation as a quarter turn the other
                    // way; any unlisted value gives 0.
                    return -90;
                default:
                    return 0;
            }
        }
    }
}
