/*
 * Holds a serializable, timestamped image as a generic element array, with its size, row stride
 * and bits per pixel in public fields; it is marked obsolete in favour of ReadonlyImageData.
 */
using System;
using System.Drawing;

namespace Gardalor
{
    [Obsolete("ImageDataBase is deprecated in 24.02.2015. Use ReadonlyImageData instead.")]
    [Serializable]
    public class ImageDataBase<T>
    {
        public DateTime Timestamp;
        public T[] Data;

        public Size Size;
        public int Stride;
        public int BitPerPixel;
    }
}
