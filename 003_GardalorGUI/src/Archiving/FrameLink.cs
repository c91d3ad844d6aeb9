using System;

namespace Gardalor.Archiving
{
    [Serializable]
    public class FrameLink
    {
        public Guid srcid { get; set; }

        public DateTime timestmp { get; set; }
    }
}
