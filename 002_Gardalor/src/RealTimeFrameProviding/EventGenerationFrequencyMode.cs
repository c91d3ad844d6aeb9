namespace Gardalor.RealTimeFrameProviding {
    public enum EventGenerationFrequencyMode {
        /// <summary>
        /// Все.
        /// </summary>
        High = 0,

        /// <summary>
        /// Больше трёх в секунду.
        /// </summary>
        Middle = 1,

        /// <summary>
        /// 1 раз за секунду.
        /// </summary>
        Low = 2,
    }   
}
