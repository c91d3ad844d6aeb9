namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Типы порта.
    /// </summary>
    public enum DefaultNetworkPort {
        /// <summary>
        /// Медиа.
        /// </summary>
        Media,

        /// <summary>
        /// Управление.
        /// </summary>
        Control,

        /// <summary>
        /// Соединение событий входа/выхода.
        /// </summary>
        Events
    }
}
