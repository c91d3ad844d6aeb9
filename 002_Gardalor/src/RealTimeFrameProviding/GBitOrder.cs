namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Порядок байт в 16-битных отсчётах PCM-сигнала.
    /// </summary>
    public enum GBitOrder {
        LittleEndian = 0,
        BigEndian = 1 // unsupported
    }
}
