namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Тип портов при сетевых соединениях.
    /// Значения локальных портов динамически выделяются операционной системой по запросу.
    /// Удалённые порты равны значениям DefaultNetworkPort + номер канала.
    /// </summary>
    public enum NetworkPortType {
        /// <summary>
        /// Локальный порт.
        /// </summary>
        Local,

        /// <summary>
         /// Удалённый порт.
        /// </summary>
        Remote
    }
}
