// Stand-in for SlimDX (no real sound or graphics device): a capture buffer. While capturing, its
// capture cursor runs at the format's byte rate and what it records is silence (zeros).
using System;
using SlimDX.Multimedia;

namespace SlimDX.DirectSound
{
    public class CaptureBuffer : ComObject
    {
        private readonly DeviceBuffer _buffer;

        public CaptureBuffer(DirectSoundCapture capture, CaptureBufferDescription description)
        {
            if (capture == null)
            {
                throw new ArgumentNullException(nameof(capture));
            }

            capture.ThrowIfDisposed();
            WaveFormat format = description.Format;
            if (format == null || !format.IsValidPcm)
            {
                throw new DirectSoundException("The capture format is not valid PCM.");
            }

            if (description.BufferBytes <= 0 || description.BufferBytes % format.BlockAlignment != 0)
            {
                throw new DirectSoundException("The capture buffer's size is not a positive number of whole blocks.");
            }

            _buffer = new DeviceBuffer(description.BufferBytes, format);
        }

        public int SizeInBytes => _buffer.Size;

        public void SetNotificationPositions(NotificationPosition[] positions)
        {
            ThrowIfDisposed();
            _buffer.SetNotifications(positions);
        }

        public void Start(bool looping)
        {
            ThrowIfDisposed();
            _buffer.Start(looping);
        }

        public void Stop()
        {
            ThrowIfDisposed();
            _buffer.Stop();
        }

        public void Read<T>(T[] data, int startIndex, int count, int bufferOffset) where T : struct
        {
            ThrowIfDisposed();
            _buffer.Read(data, startIndex, count, bufferOffset);
        }

        protected override void Release()
        {
            _buffer.Stop();
        }
    }
}
