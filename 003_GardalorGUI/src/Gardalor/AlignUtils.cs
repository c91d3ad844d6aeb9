namespace Gardalor
{
    public static class AlignUtils
    {
        /// <summary>
        /// Длина строки изображения в байтах, выровненная на 32 бита.
        /// </summary>
        public static int Const32Align(int width, int bitPerPixel)
        {
            return (width * bitPerPixel + 31) / 32 * 4;
        }
    }
}
