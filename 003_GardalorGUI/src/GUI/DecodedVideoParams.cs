using Gardalor.Config;

namespace Gardalor.GUI
{
    public class DecodedVideoParams
    {
        public DecodedVideoParams(Int32Size size, StreamTypes streamType, RotationModes rotationMode, IppScaleQuality scaleQuality, bool isGpuDecoding)
        {
            Size = size;
            StreamType = streamType;
            RotationMode = rotationMode;
            ScaleQuality = scaleQuality;
            IsGpuDecoding = isGpuDecoding;
        }

        public Int32Size Size { get; }

        public StreamTypes StreamType { get; }

        public RotationModes RotationMode { get; }

        public IppScaleQuality ScaleQuality { get; }

        public bool IsGpuDecoding { get; }
    }
}
