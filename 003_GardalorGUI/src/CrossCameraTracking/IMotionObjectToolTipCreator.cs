namespace Gardalor.GUI.CrossCameraTracking
{
    internal interface IMotionObjectToolTipCreator
    {
        string CreateToolTip(CrossCameraMotionObjectModel motionObject);
    }
}
