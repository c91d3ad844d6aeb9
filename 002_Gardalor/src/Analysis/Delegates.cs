/*
 * Defines a void callback type that is handed a MotionDetector instance.
 */
namespace Gardalor.Analysis
{
    public delegate void ReplaceMotionDetectorDelegate(MotionDetector motionDetector);    
}
