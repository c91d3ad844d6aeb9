// Stand-in for the client library's live video of a channel: it plays a file of frames that the
// configuration names, a plain sequence of JPEG images, over and over, each as an MJPEG frame.
using System;
using System.Collections.Generic;
using System.IO;
using Gardalor.RealTimeFrameProviding;

namespace Server
{
    public class FileFramesProvider : PeriodicFramesProvider
    {
        private readonly List<byte[]> _frames;

        private readonly int _intervalMs;

        private int _nextFrameIndex;

        public FileFramesProvider(string framesFilePath, int framesPerSecond)
        {
            _frames = SplitJpegImages(File.ReadAllBytes(framesFilePath));
            _intervalMs = 1000 / Math.Max(1, framesPerSecond);
        }

        protected override int IntervalMs => _intervalMs;

        protected override bool CanSendFrames() => _frames.Count > 0;

        protected override void SendNextFrame()
        {
            byte[] data;
            lock (Locker)
            {
                data = _frames[_nextFrameIndex];
                _nextFrameIndex = (_nextFrameIndex + 1) % _frames.Count;
            }

            var frame = new RawMJPEGFrame(data) { TimeStamp = DateTime.UtcNow };
            RaiseNewRawFrame(new NewRawFrameEventArgs(ChannelStreamTypes.MainVideo, frame));
        }

        /// <summary>
        /// Делит содержимое файла на изображения JPEG: от маркера начала (FF D8) до маркера конца (FF D9).
        /// </summary>
        internal static List<byte[]> SplitJpegImages(byte[] content)
        {
            var images = new List<byte[]>();
            int start = -1;
            for (int i = 0; i + 1 < content.Length; i++)
            {
                if (content[i] != 0xFF)
                {
                    continue;
                }

                if (start < 0 && content[i + 1] == 0xD8)
                {
                    start = i;
                    i++;
                }
                else if (start >= 0 && content[i + 1] == 0xD9)
                {
                    var image = new byte[i + 2 - start];
                    Array.Copy(content, start, image, 0, image.Length);
                    images.Add(image);
                    start = -1;
                    i++;
                }
            }
            return images;
        }
    }
}
