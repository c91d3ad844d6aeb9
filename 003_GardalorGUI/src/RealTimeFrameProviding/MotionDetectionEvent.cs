using System;
using System.Windows;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [GardalorSerializable]
    [System.Runtime.InteropServices.Guid("00000000-0000-0000-0000-000000000033")]
    [EventGeneratesAlarmByDefault]
    public class MotionDetectionEvent : RawEvent
    {
        public Rect[] MorionObjectsRects { get; set; }

        public byte[] ColorMap { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
