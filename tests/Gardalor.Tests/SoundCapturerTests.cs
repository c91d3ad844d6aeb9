using System;
using System.Linq;
using System.Threading;
using Gardalor.GUI.Sound;
using Gardalor.RealTimeFrameProviding;
using Xunit;

namespace Gardalor.Tests
{
    public class SoundCapturerTests
    {
        [Fact]
        public void TheCapturerRaisesQuarterSecondMonoFramesUntilStopped()
        {
            Assert.Single(SoundCapturer.GetAvailableDevices());

            var capturer = new SoundCapturer();
            Assert.True(capturer.Initialize());
            RawPCMFrame frame = null;
            var captured = new ManualResetEventSlim();
            capturer.SoundCaptured += (s, e) =>
            {
                frame = e.Value;
                captured.Set();
            };

            capturer.Start();
            Assert.True(captured.Wait(TimeSpan.FromSeconds(5)));
            capturer.Stop();
            capturer.Dispose();

            Assert.Equal(16000, frame.Data.Length);
            Assert.Equal(16000, frame.Data.Data.Length);
            Assert.True(frame.Data.Data.All(b => b == 0));
            Assert.True((DateTime.UtcNow - frame.TimeStamp).TotalSeconds < 5);
        }
    }
}
