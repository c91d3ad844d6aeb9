/*
 * Real-time viewer settings adding motion-rectangle forcing and user-scenario flags, both false by
 * default.
 */
namespace Gardalor.GUI
{
    public class RtViewerSettings : VideoViewerSettings
    {
        public RtViewerSettings()
        {
            IsForceDrawMotionRects = false;
        }


        public bool IsForceDrawMotionRects { get; set; }

        public bool AreUserScenariosEnabled { get; set; }
    }
}
