using System;

namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Состояние видео-/звукового потока.
    /// </summary>
    [Serializable]
    public enum StreamState {
        /// <summary>
        /// Остановлен.
        /// </summary>
        Stopped = 1,

        /// <summary>
        /// Активен, кадры доставляются.
        /// </summary>
        Active,

        /// <summary>
        /// Отсутствует соединение с сервером, поток не доставляется.
        /// </summary>
        NoConnection,

        NotRunning,

        WaitingToConnectToServer
    }
}
