using System;

namespace Gardalor.GUI
{
    [Serializable]
    public enum ViewerSelectType
    {
        SelectFirst,
        SelectLast
    }
}
