using System;

namespace Gardalor.Sound
{
    [Serializable]
    public class WaveFormat
    {
        public ushort nChannels;

        public int nSamplesPerSec;

        public short wBitsPerSample;

        public ushort nBlockAlign;

        public uint nAvgBytesPerSec;

        public static bool IsEqualParameters(WaveFormat first, WaveFormat second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }
            if (first == null || second == null)
            {
                return false;
            }
            return first.nChannels == second.nChannels
                   && first.nSamplesPerSec == second.nSamplesPerSec
                   && first.wBitsPerSample == second.wBitsPerSample
                   && first.nBlockAlign == second.nBlockAlign
                   && first.nAvgBytesPerSec == second.nAvgBytesPerSec;
        }
    }
}
