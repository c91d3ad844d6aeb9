/*
 * Holds raw pixel data, size, stride, format and an object index in private fields that no code
 * here reads; the type remains only as the key type of InterceptConfig's map.
 */
using System;
using System.Windows.Media;

namespace Gardalor.GUI
{
    //пороттестсессия
    [Serializable]
    [GardalorSerializable]
    [Obsolete("Не используется с 10.04.12", false)]
    public class InterceptPattern
    {
        private byte[] pixels;
        private int width;
        private int height;
        private int stride;
        private PixelFormat format;
        private byte[] objectIndex;
        private string additionalInfo = string.Empty;
    }
}
