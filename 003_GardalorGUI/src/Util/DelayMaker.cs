using System.Threading;

namespace Gardalor.Util
{
    /// <summary>
    /// Spaces the sends of a batch of frames at the pace of their play length. Time already lost
    /// before the batch (the idle interval) is taken off the following delays.
    /// </summary>
    public sealed class DelayMaker
    {
        private readonly int _portionLengthMs;
        private int _lagMs;

        public DelayMaker(int portionLengthMs)
        {
            _portionLengthMs = portionLengthMs;
        }

        public void SetIdleIntervalMs(int idleIntervalMs)
        {
            _lagMs = idleIntervalMs > 0 ? idleIntervalMs : 0;
        }

        public void InsertDelay()
        {
            var delay = _portionLengthMs - _lagMs;
            if (delay > 0)
            {
                _lagMs = 0;
                Thread.Sleep(delay);
                return;
            }

            _lagMs = -delay;
        }
    }
}
