using System;
using System.Collections.Generic;
using Gardalor.OutputSound;
using Gardalor.RealTimeFrameProviding;
using Xunit;

namespace Gardalor.Tests
{
    public class FramesTests
    {
        private static T WithId<T>(T frame, FrameId? previous = null) where T : RawFrame
        {
            frame.Id = new FrameId(Guid.NewGuid());
            frame.PrevFrameId = previous;
            return frame;
        }

        [Fact]
        public void FramesAreClassifiedByTypeAndEncoding()
        {
            RawFrame key = new RawH264_I_Frame(new byte[] { 0, 0, 1 });
            RawFrame sound = new RawG726Frame(new byte[10], 32000, GBitOrder.LittleEndian);

            Assert.True(key.IsVideoFrame());
            Assert.True(key.IsH264_I_OrMpeg4_I());
            Assert.False(key.IsDependentFrame());
            Assert.True(new RawMJPEGFrame(new byte[1]).IsMjpeg());
            Assert.True(sound.IsSoundFrame());
            Assert.Equal(FrameEncodingFormats.G726, sound.EncodingFormat);
            Assert.Equal(32000, ((RawSoundFrame)sound).Bitrate);
        }

        [Fact]
        public void AnMpegAudioFrameKeepsItsSoundWhenTheSourceBufferIsReused()
        {
            IReferencedBytes bytes = Gardalor.VideoDecoding.CommonTools.CreateStorage(1024, 1024).CreateReferencedBytes(3);
            bytes.Buffer[0] = 7;

            var frame = new RawMPEGAudioFrame(bytes);
            bytes.Buffer[0] = 9;
            bytes.Dispose();

            Assert.Equal(7, frame.Data[0]);
        }

        [Fact]
        public void DependencyChainRunsFromAKeyFrameThroughEachPreviousFrame()
        {
            var key = WithId(new RawH264_I_Frame(new byte[1]));
            var first = WithId(new RawH264_P_Frame(new byte[1]), key.Id);
            var second = WithId(new RawH264_P_Frame(new byte[1]), first.Id);
            var stray = WithId(new RawH264_P_Frame(new byte[1]), key.Id);

            Assert.True(new RawFrame[] { key, first, second }.IsCorrectDepends());
            Assert.False(new RawFrame[] { key, first, stray }.IsCorrectDepends());
            Assert.False(new RawFrame[] { first, second }.IsCorrectDepends());
            Assert.False(new RawFrame[] { key, WithId(new RawH264_P_Frame(new byte[1])) }.IsCorrectDepends());
        }

        [Fact]
        public void InputSignalEventKeepsItsLevelAndIsSavedInBothTables()
        {
            var changed = new RawChEv_InputSignalLevelChanged(3, 5);

            Assert.True(changed.portValue);
            Assert.Equal(EventArchiveSaveMode.Both, changed.SaveMode);
            Assert.True(changed.Save);
        }

        [Fact]
        public void OutputCodecKeepsItsBitrateAndOrder()
        {
            var codec = new G726OutputSoundCodec(24000, GBitOrder.LittleEndian, 16000, 320);

            Assert.Equal(24000, codec.Bitrate);
            Assert.Equal(16000, codec.SamplesRate);
            Assert.Equal(320, codec.DesiredCompressedPortionSize);
        }

        [Fact]
        public void MissingExternalPortIsReportedAsNotExternallyDefined()
        {
            var storage = new ExternalNetworkPortStorage(new Dictionary<int, ExternalNetworkPortInfo> { { 1, new ExternalNetworkPortInfo(8080, true) } });

            Assert.True(storage[1].IsExternallyDefined);
            Assert.Equal(8080, storage[1].PortValue);
            Assert.False(storage[2].IsExternallyDefined);
        }
    }
}
