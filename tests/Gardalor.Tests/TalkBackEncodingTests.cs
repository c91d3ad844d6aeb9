using System;
using System.Linq;
using Gardalor.OutputSound;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Sound;
using Xunit;

namespace Gardalor.Tests
{
    public class TalkBackEncodingTests
    {
        private static RawPCMFrame CapturedFragment(short value)
        {
            // A quarter second at the capturer's 32000 Hz, 16-bit mono.
            var bytes = new byte[16000];
            for (var i = 0; i < bytes.Length; i += 2)
            {
                bytes[i] = (byte)value;
                bytes[i + 1] = (byte)(value >> 8);
            }

            return new RawPCMFrame(bytes, 32000, 16, 1) { TimeStamp = DateTime.UtcNow };
        }

        [Fact]
        public void CapturedSoundIsResampledToTheCodecRateAndSentInTwentyMillisecondPortions()
        {
            using (var encoder = new SoundEncoderFabric().CreateFrom(new G711AOutputSoundCodec()))
            {
                var first = encoder.Encode(CapturedFragment(1000));
                var second = encoder.Encode(CapturedFragment(1000));

                Assert.Equal(20, encoder.GetPortionLengthMs());
                // 2000 samples at 8000 Hz a fragment: 12 portions of 160, the rest waits for the next one.
                Assert.Equal(12, first.Length);
                Assert.Equal(13, second.Length);
                Assert.All(first.Concat(second), f => Assert.IsType<RawG711AFrame>(f));
                Assert.All(first, f => Assert.Equal(160, f.Data.Length));
                Assert.True(first.SelectMany(f => f.Data.Data.Take(f.Data.Length)).All(b => b == 0xFA));
            }
        }

        [Fact]
        public void CodecsWithoutAnEncoderGiveNoEncoder()
        {
            var fabric = new SoundEncoderFabric();

            Assert.Null(fabric.CreateFrom(new DynamicOutputSoundCodec()));
            Assert.Equal(0xFF, fabric.CreateFrom(new G711UOutputSoundCodec()).Encode(CapturedFragment(0))[0].Data[0]);
        }
    }
}
