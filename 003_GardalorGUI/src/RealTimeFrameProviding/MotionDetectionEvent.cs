using System;
using System.Windows;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    public class MotionDetectionEvent : RawEvent
    {
        public Rect[] MorionObjectsRects { get; set; }

        public byte[] ColorMap { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
