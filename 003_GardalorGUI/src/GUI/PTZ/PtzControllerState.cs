namespace Gardalor.GUI.PTZ
{
    public class PtzControllerState
    {
        public bool IsUsingMoveControl { get; set; }

        public bool IsUsingZoomControl { get; set; }

        public bool IsUsingFocusControl { get; set; }
    }
}
