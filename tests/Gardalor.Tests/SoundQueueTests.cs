using System.Threading;
using Gardalor.Frames.Sound;
using Gardalor.RealTimeFrameProviding;
using Xunit;

namespace Gardalor.Tests
{
    public class SoundQueueTests
    {
        private static FrameRef Frame()
        {
            return new FrameRef(new RawFrameWrapper(new RawPCMFrame()));
        }

        [Fact]
        public void QueueKeepsTheNewestFramesUpToItsSize()
        {
            var queue = new SoundQueue(2);
            FrameRef first = Frame(), second = Frame(), third = Frame();

            queue.Enqueue(first);
            queue.Enqueue(second);
            queue.Enqueue(third);

            Assert.Equal(2, queue.Count);
            Assert.Same(second, queue.Dequeue());
            Assert.Same(third, queue.Dequeue(10));
            Assert.Null(queue.Dequeue());
            Assert.Null(queue.Dequeue(10));
            Assert.False(queue.HasData);
        }

        [Fact]
        public void WaitingDequeueGetsAFrameThatArrivesLater()
        {
            var queue = new SoundQueue(4);
            FrameRef frame = Frame();
            var timer = new Timer(state => queue.Enqueue(frame), null, 50, Timeout.Infinite);

            Assert.Same(frame, queue.Dequeue(5000));
            timer.Dispose();
        }

        [Fact]
        public void OneShotNotificationComesOnceForTheNextFrame()
        {
            var queue = new SoundQueue(4);
            int notified = 0;
            var done = new ManualResetEventSlim();
            queue.SetNotifyData(null, state => { Interlocked.Increment(ref notified); done.Set(); }, false, true);

            queue.Enqueue(Frame());
            Assert.True(done.Wait(5000));
            queue.Enqueue(Frame());
            Thread.Sleep(50);

            Assert.Equal(1, notified);
            queue.Clear();
            Assert.False(queue.HasData);
        }

        [Fact]
        public void SoundFramesCompareRateBitsAndChannels()
        {
            var first = new RawPCMFrame { SamplesPerSecond = 8000, BitsPerSample = 16, Channels = 1 };
            var same = new RawPCMFrame { SamplesPerSecond = 8000, BitsPerSample = 16, Channels = 1, Bitrate = 1 };
            var stereo = new RawPCMFrame { SamplesPerSecond = 8000, BitsPerSample = 16, Channels = 2 };

            Assert.True(first.IsEqualSoundParameters(same));
            Assert.False(first.IsEqualSoundParameters(stereo));
            Assert.False(first.IsEqualSoundParameters(null));
        }
    }
}
