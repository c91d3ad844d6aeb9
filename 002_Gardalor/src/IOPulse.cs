/*
 * Plain data holder pairing an output level with its duration.
 */
namespace Gardalor
{
    using Gardalor.RealTimeFrameProviding;

    public class IOPulse
    {
        public int Level;
        public int Duration;
    }
}
