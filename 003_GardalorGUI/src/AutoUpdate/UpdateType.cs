using System;

namespace Gardalor.GUI.AutoUpdate
{
    [Serializable]
    public class UpdateType
    {
        public AutoUpdateLevels UpdateLevel { get; set; }

        public bool Is64Bit { get; set; }

        public AutoUpdateType UpdateTargetType { get; set; }
    }
}
