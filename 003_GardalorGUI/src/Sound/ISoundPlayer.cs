using System;

namespace Gardalor.Sound
{
    public interface ISoundPlayer : IDisposable
    {
        WaveFormat Format { get; }

        int InternalBufferSize { get; }

        int Volume { set; }

        bool Initialize();

        void Play();

        void SyncStop();

        void AsyncStop();
    }
}
