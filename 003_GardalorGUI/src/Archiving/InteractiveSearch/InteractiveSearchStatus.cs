using System;

namespace Gardalor.Archiving.InteractiveSearch
{
    public class InteractiveSearchStatus
    {
        public Guid Channel { get; set; }

        public DateTime LastCheckedTime { get; set; }

        public bool SearchFinished { get; set; }
    }
}
