// Stand-in for SlimDX (no real sound or graphics device): a playback buffer. It keeps what is
// written, and while playing its play cursor runs at the format's byte rate without sound.
using System;
using SlimDX.Multimedia;

namespace SlimDX.DirectSound
{
    public abstract class SoundBuffer : ComObject
    {
        private const int MinimumSize = 4;
        private const int MaximumSize = 0x0FFFFFFF;
        private const int MinimumVolume = -10000;
        private const int MaximumVolume = 0;
        private readonly DirectSound _device;
        private readonly BufferFlags _flags;
        private readonly DeviceBuffer _buffer;
        private int _volume;

        protected SoundBuffer(DirectSound device, SoundBufferDescription description)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            device.ThrowIfDisposed();
            WaveFormat format = description.Format;
            if (format == null || !format.IsValidPcm)
            {
                throw new DirectSoundException("The buffer's wave format is not valid PCM.");
            }

            if (description.SizeInBytes < MinimumSize || description.SizeInBytes > MaximumSize)
            {
                throw new DirectSoundException("The buffer's size is out of range.");
            }

            _device = device;
            _flags = description.Flags;
            _buffer = new DeviceBuffer(description.SizeInBytes, format);
        }

        public int CurrentPlayPosition
        {
            get
            {
                ThrowIfDisposed();
                return _buffer.Position;
            }
            set
            {
                ThrowIfDisposed();
                _buffer.Position = value;
            }
        }

        public int Volume
        {
            get
            {
                ThrowIfDisposed();
                CheckFlag(BufferFlags.ControlVolume);
                return _volume;
            }
            set
            {
                ThrowIfDisposed();
                CheckFlag(BufferFlags.ControlVolume);
                if (value < MinimumVolume || value > MaximumVolume)
                {
                    throw new DirectSoundException("The volume is out of range.");
                }

                _volume = value;
            }
        }

        public void SetNotificationPositions(NotificationPosition[] positions)
        {
            ThrowIfDisposed();
            CheckFlag(BufferFlags.ControlPositionNotify);
            _buffer.SetNotifications(positions);
        }

        public void Write<T>(T[] data, int bufferOffset, LockFlags flags) where T : struct
        {
            ThrowIfDisposed();
            _buffer.Write(data, bufferOffset);
        }

        public void Play(int priority, PlayFlags flags)
        {
            ThrowIfDisposed();
            if (!_device.IsCooperativeLevelSet)
            {
                throw new DirectSoundException("The device's cooperative level has not been set.");
            }

            _buffer.Start((flags & PlayFlags.Looping) != 0);
        }

        public void Stop()
        {
            ThrowIfDisposed();
            _buffer.Stop();
        }

        protected override void Release()
        {
            _buffer.Stop();
        }

        private void CheckFlag(BufferFlags flag)
        {
            if ((_flags & flag) == 0)
            {
                throw new DirectSoundException($"The buffer was not created with {flag}.");
            }
        }
    }
}
