namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Возвращаемый набор возможностей устройства.
    /// </summary>
    public struct RTFR_Capabilities {
        /// <summary>
        /// Потоки данных, поддерживаеимые устройством.
        /// </summary>
        public ChannelStreamTypes SupportedStreamTypes;

        /// <summary>
        /// Список дополнительных параметров устройства (например, TvOtStandard - PAL или NTSC), ограниченный подержкой устройством.
        /// </summary>
        public DeviceParameters[] SupportedExtraParameters;

        /// <summary>
        /// Список параметров устройства (например, Resolution), ограниченный подержкой устройством.
        /// </summary>
        public DeviceParameters[] SupportedDeviceParameters;
    }
}
