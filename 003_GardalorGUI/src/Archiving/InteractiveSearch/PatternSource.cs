using System;

namespace Gardalor.Archiving.InteractiveSearch
{
    [Serializable]
    public enum PatternSource
    {
        Other,
        DrawnByUser
    }
}
