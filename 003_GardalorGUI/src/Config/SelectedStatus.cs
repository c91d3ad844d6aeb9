using System;

namespace Gardalor.Config
{
    [Serializable]
    public enum SelectedStatus
    {
        None,
        Always,
        On = Always,
        ByIntruder,
        Selected
    }
}
