// Stand-in for SlimDX (no real sound or graphics device): error of a sound call.
using System;

namespace SlimDX.DirectSound
{
    public class DirectSoundException : Exception
    {
        public DirectSoundException(string message)
            : base(message)
        {
        }
    }
}
