using System;

namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Профиль сжатия MPEG-4 AAC.
    /// </summary>
    [Serializable]
    public enum AACProfile {
        MAIN = 1, // unsupported
        LC   = 2,
        SSR  = 3, //unsupported
        LTP  = 4, //unsupported
    }
}
