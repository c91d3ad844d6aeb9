using System;
using System.Drawing;

namespace Gardalor
{
    [Serializable]
    public class ImageData
    {
        public byte[] Data { get; set; }

        public Size Size { get; set; }

        public int Stride { get; set; }
    }
}
