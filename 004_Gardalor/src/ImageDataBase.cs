using System;
using System.Drawing;
using System.Security;

namespace Gardalor
{
    /// <summary>
    /// Просьба нигде данный клас не использовать, начиная с 24.02.2015.
    /// Используй вместо него ReadonlyImageData.
    /// </summary>
    [Serializable]
    [Obsolete("Просьба нигде данный клас не использовать, начиная с 24.02.2015. Используй вместо него ReadonlyImageData.")]
    public class ImageDataBase<T>
    {
        public DateTime Timestamp;
        public T[] Data;
        public Size Size;
        public int Stride;
        public int BitPerPixel;
    };
}
