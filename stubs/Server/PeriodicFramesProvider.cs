// Stand-in for the client library's live streams of a channel: the part its file-played streams share.
// Each viewer of the channel starts the stream; it sends a frame every interval until the last of them stops it.
using System.Threading;
using Gardalor.RealTimeFrameProviding;

namespace Server
{
    public abstract class PeriodicFramesProvider : IRawFramesProvider
    {
        protected readonly object Locker = new object();

        private Timer _timer;

        private int _receiversCount;

        public event NewRawFrameEventHandler NewRawFrame;

        protected abstract int IntervalMs { get; }

        public virtual void Start()
        {
            lock (Locker)
            {
                _receiversCount++;
                if (_timer != null || !CanSendFrames())
                {
                    return;
                }
                _timer = new Timer(_ => SendNextFrame(), null, 0, IntervalMs);
            }
        }

        public virtual void Stop()
        {
            lock (Locker)
            {
                if (_receiversCount == 0 || --_receiversCount > 0)
                {
                    return;
                }
                _timer?.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// Called under the lock before the first frame is sent; false leaves the stream without frames.
        /// </summary>
        protected abstract bool CanSendFrames();

        protected abstract void SendNextFrame();

        protected void RaiseNewRawFrame(NewRawFrameEventArgs e)
        {
            NewRawFrame?.Invoke(this, e);
        }
    }
}
