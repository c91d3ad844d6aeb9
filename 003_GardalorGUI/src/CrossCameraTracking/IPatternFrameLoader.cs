using Gardalor.Archiving;
using MacroscopSDK;

namespace Gardalor.GUI.CrossCameraTracking
{
    internal interface IPatternFrameLoader
    {
        IDecodedVideoFrame GetFrame(FramePartLink visualizeData);
    }
}
