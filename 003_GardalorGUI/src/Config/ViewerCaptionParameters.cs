using System;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class ViewerCaptionParameters
    {
        public double CaptionFontSize { get; set; }
    }
}
