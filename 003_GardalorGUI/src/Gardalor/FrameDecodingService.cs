using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Gardalor.Frames.Sound;
using Gardalor.GUI;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Sound;
using MacroscopSDK;

namespace Gardalor
{
    public class FrameDecodingService : IFrameDecodingService
    {
        public IDecodingFrameProcessor GetDecodingFrameProcessor(bool useGpu)
        {
            return new SoundFrameDecoder();
        }

        /// <summary>
        /// Декодирует кадр MJPEG в кадр RGB24; кадры других форматов не декодируются (null).
        /// </summary>
        public SharedMemoryVideoFrame DecodeVideoFrame(RawFrame frame, Guid viewerId)
        {
            if (!(frame is RawMJPEGFrame) || frame.Data == null)
            {
                return null;
            }

            BitmapDecodedFrame decoded = DecodeJpeg(frame.Data.GetBytesCopy());
            return decoded == null
                ? null
                : new SharedMemoryVideoFrame(viewerId, decoded.GetWidth(), decoded.GetHeight(), decoded.GetStride(), McPixelFormats.Rgb24, frame.TimeStamp, decoded.GetBuffer());
        }

        /// <summary>
        /// Декодирует кадр MJPEG из архива в кадр RGB24 (null, если кадр не декодируется).
        /// </summary>
        public IDecodedVideoFrame GetDecodedFrame(byte[] data, int width, int height)
        {
            return data == null ? null : DecodeJpeg(data);
        }

        private static BitmapDecodedFrame DecodeJpeg(byte[] jpeg)
        {
            try
            {
                using (var stream = new MemoryStream(jpeg))
                using (var bitmap = new Bitmap(stream))
                {
                    int stride = AlignUtils.Const32Align(bitmap.Width, 24);
                    var pixels = new byte[stride * bitmap.Height];
                    BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    try
                    {
                        var row = new byte[Math.Abs(data.Stride)];
                        for (int y = 0; y < bitmap.Height; y++)
                        {
                            Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                            for (int x = 0; x < bitmap.Width; x++)
                            {
                                pixels[y * stride + x * 3] = row[x * 3 + 2];
                                pixels[y * stride + x * 3 + 1] = row[x * 3 + 1];
                                pixels[y * stride + x * 3 + 2] = row[x * 3];
                            }
                        }
                    }
                    finally
                    {
                        bitmap.UnlockBits(data);
                    }
                    return new BitmapDecodedFrame(bitmap.Width, bitmap.Height, stride, pixels);
                }
            }
            catch (ArgumentException exception)
            {
                Logger.Error(exception, "FrameDecodingService: undecodable MJPEG frame");
                return null;
            }
        }

        public SharedMemoryVideoFrame CreateSharedMemoryVideoFrameFromImageBits(IReferencedImage image, SharedMemoryVideoFrame sourceFrame, McPixelFormats pixelFormat)
        {
            var pixels = new byte[image.Stride * image.Size.Height];
            using (IUnsafeBytes bytes = image.TryGetUnsafeBytes())
            {
                Marshal.Copy(bytes.Ptr, pixels, 0, pixels.Length);
            }
            return new SharedMemoryVideoFrame(sourceFrame.ViewerId, image.Size.Width, image.Size.Height, image.Stride, pixelFormat, sourceFrame.Timestamp, pixels);
        }

        public SoundEncoderFabric CreateSoundEncoderFabric()
        {
            return new SoundEncoderFabric();
        }

        private class SoundFrameDecoder : IDecodingFrameProcessor
        {
            public ImageDecodingResult DecodeSoundFrame(FrameRef frameRef)
            {
                var frame = frameRef?.FrameWrapper?.Frame as RawSoundFrame;
                if (frame?.Data == null)
                {
                    return new ImageDecodingResult(null, null);
                }

                var data = frame.Data;
                byte[] pcm;
                switch (frame.EncodingFormat)
                {
                    case FrameEncodingFormats.PCM:
                        pcm = new byte[data.Length];
                        System.Array.Copy(data.Data, data.Offset, pcm, 0, data.Length);
                        return new ImageDecodingResult(pcm, CreateFormat(frame, frame.BitsPerSample));
                    case FrameEncodingFormats.G711A:
                    case FrameEncodingFormats.G711U:
                        var isALaw = frame.EncodingFormat == FrameEncodingFormats.G711A;
                        pcm = new byte[data.Length * 2];
                        for (var i = 0; i < data.Length; i++)
                        {
                            var encoded = data.Data[data.Offset + i];
                            var sample = isALaw ? DecodeALaw(encoded) : DecodeMuLaw(encoded);
                            pcm[2 * i] = (byte)sample;
                            pcm[2 * i + 1] = (byte)(sample >> 8);
                        }
                        return new ImageDecodingResult(pcm, CreateFormat(frame, 16));
                    default:
                        return new ImageDecodingResult(null, null);
                }
            }

            public void Dispose()
            {
            }

            private static WaveFormat CreateFormat(RawSoundFrame frame, int bitsPerSample)
            {
                var channels = frame.Channels > 0 ? frame.Channels : 1;
                var blockAlign = channels * bitsPerSample / 8;
                return new WaveFormat
                {
                    nChannels = (ushort)channels,
                    nSamplesPerSec = frame.SamplesPerSecond,
                    wBitsPerSample = (short)bitsPerSample,
                    nBlockAlign = (ushort)blockAlign,
                    nAvgBytesPerSec = (uint)(frame.SamplesPerSecond * blockAlign)
                };
            }

            private static short DecodeALaw(byte encoded)
            {
                encoded ^= 0x55;
                var exponent = (encoded & 0x70) >> 4;
                var mantissa = encoded & 0x0F;
                var magnitude = exponent == 0 ? (mantissa << 4) + 8 : ((mantissa << 4) + 0x108) << (exponent - 1);
                return (short)((encoded & 0x80) != 0 ? magnitude : -magnitude);
            }

            private static short DecodeMuLaw(byte encoded)
            {
                encoded = (byte)~encoded;
                var exponent = (encoded & 0x70) >> 4;
                var mantissa = encoded & 0x0F;
                var magnitude = (((mantissa << 3) + 0x84) << exponent) - 0x84;
                return (short)((encoded & 0x80) != 0 ? -magnitude : magnitude);
            }
        }
    }
}
