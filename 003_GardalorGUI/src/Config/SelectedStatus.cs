using System;

namespace Gardalor.Config
{
    [Serializable]
    public enum SelectedStatus
    {
        Always,
        On = Always,
        ByIntruder,
        Selected
    }
}
