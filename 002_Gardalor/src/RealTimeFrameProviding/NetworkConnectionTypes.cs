using System.ComponentModel;

namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Тип канала сетевого соединения.
    /// </summary>
    public enum NetworkConnectionTypes {
        /// <summary>
        /// HTTP-соединение.
        /// </summary>
        [Description("HTTP")]
        HTTP = 1,

        /// <summary>
        /// TCP-соединение.
        /// </summary>
        [Description("TCP")]
        TCP,

        /// <summary>
        /// UDP-соединение.
        /// </summary>
        [Description("UDP")]
        UDP,

        /// <summary>
        /// RTP-соединение, инкапсулированное в HTTP.
        /// </summary>
        [Description("RTP over HTTP")]
        RTPoverHTTP,

        /// <summary>
        /// RTP-соединение, инкапсулированное в TCP.
        /// </summary>
        [Description("RTP over TCP")]
        RTPoverTCP,

        /// <summary>
        /// RTP-соединение, инкапсулированное в UDP.
        /// </summary>
        [Description("RTP over UDP")]
        RTPoverUDP,
    }
}
