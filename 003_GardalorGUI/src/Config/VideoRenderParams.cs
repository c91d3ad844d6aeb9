using System;

namespace Gardalor.Config
{
    public class VideoRenderParams
    {
        public bool IsMaximumFpsActivated { get; set; }

        public int MaximumFps { get; set; }

        public bool IsUseDXVA { get; set; }

        public bool CanActivateDXVA()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT;
        }
    }
}
