using System;

namespace Gardalor.Config
{
    [Serializable]
    public enum PreferableStreamTypes
    {
    }
}
