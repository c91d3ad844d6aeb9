using System.Threading;
using Gardalor.Sound;
using Gardalor.Util;
using Xunit;

namespace Gardalor.Tests
{
    public class SoundBaseTests
    {
        private static WaveFormat Pcm(int samplesPerSecond)
        {
            return new WaveFormat
            {
                nChannels = 1,
                nSamplesPerSec = samplesPerSecond,
                wBitsPerSample = 16,
                nBlockAlign = 2,
                nAvgBytesPerSec = (uint)(samplesPerSecond * 2)
            };
        }

        [Fact]
        public void FormatsWithTheSameParametersAreEqual()
        {
            Assert.True(WaveFormat.IsEqualParameters(Pcm(8000), Pcm(8000)));
            Assert.False(WaveFormat.IsEqualParameters(Pcm(8000), Pcm(16000)));
            Assert.False(WaveFormat.IsEqualParameters(Pcm(8000), null));
            Assert.True(WaveFormat.IsEqualParameters(null, null));
        }

        [Fact]
        public void ThreadRunsUntilInterruptedAndStopped()
        {
            int loops = 0;
            bool ended = false;
            var started = new ManualResetEventSlim();
            var thread = ThreadWrapper.Run(args =>
            {
                while (args.IsNotCanceled)
                {
                    Interlocked.Increment(ref loops);
                    started.Set();
                    Thread.Sleep(1);
                }
                ended = true;
            }, "test thread", ThreadUtils.ThreadMaxStackSize);

            Assert.True(started.Wait(5000));
            thread.InterruptAndStop();

            Assert.False(thread.IsAlive);
            Assert.True(loops > 0);
            Assert.False(ended && loops == 0);
        }
    }
}
