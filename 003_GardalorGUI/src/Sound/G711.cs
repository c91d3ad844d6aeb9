namespace Gardalor.Sound
{
    /// <summary>
    /// ITU-T G.711 companding of 16-bit linear samples.
    /// </summary>
    internal static class G711
    {
        private const int MuLawBias = 0x84;
        private const int MuLawClip = 32635;

        public static byte LinearToMuLaw(short sample)
        {
            var pcm = (int)sample;
            var sign = (pcm >> 8) & 0x80;
            if (sign != 0)
                pcm = -pcm;
            if (pcm > MuLawClip)
                pcm = MuLawClip;
            pcm += MuLawBias;

            var exponent = 7;
            for (var mask = 0x4000; (pcm & mask) == 0 && exponent > 0; mask >>= 1)
                exponent--;

            var mantissa = (pcm >> (exponent + 3)) & 0x0F;
            return (byte)~(sign | (exponent << 4) | mantissa);
        }

        public static byte LinearToALaw(short sample)
        {
            var pcm = (int)sample;
            int mask;
            if (pcm >= 0)
            {
                mask = 0xD5;
            }
            else
            {
                mask = 0x55;
                pcm = -pcm - 1;
            }

            if (pcm > 32767)
                pcm = 32767;

            int encoded;
            if (pcm < 256)
            {
                encoded = pcm >> 4;
            }
            else
            {
                var exponent = 1;
                for (var value = pcm >> 8; value > 1; value >>= 1)
                    exponent++;

                encoded = (exponent << 4) | ((pcm >> (exponent + 3)) & 0x0F);
            }

            return (byte)(encoded ^ mask);
        }
    }
}
