using System;
using Gardalor.Frames.Sound;
using Gardalor.RealTimeFrameProviding;
using Xunit;

namespace Gardalor.Tests
{
    public class FrameDecodingServiceTests
    {
        private static short[] Decode(RawFrame frame)
        {
            using (var decoder = new FrameDecodingService().GetDecodingFrameProcessor(false))
            {
                var result = decoder.DecodeSoundFrame(new FrameRef(new RawFrameWrapper(frame)));
                var data = result.GetData_Raw();
                var samples = new short[data.Length / 2];
                Buffer.BlockCopy(data, 0, samples, 0, data.Length);
                Assert.Equal(8000 * 2, (int)result.Format.nAvgBytesPerSec);
                return samples;
            }
        }

        [Fact]
        public void G711SoundIsDecodedToSixteenBitPcm()
        {
            Assert.Equal(new short[] { 8, -8, 32256, -32256 }, Decode(new RawG711AFrame(new byte[] { 0xD5, 0x55, 0xAA, 0x2A })));
            Assert.Equal(new short[] { 0, 32124, -32124 }, Decode(new RawG711UFrame(new byte[] { 0xFF, 0x80, 0x00 })));
        }
    }
}
