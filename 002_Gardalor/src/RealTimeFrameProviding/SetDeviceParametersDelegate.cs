namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Делегат для установки параметров потока устройства.
    /// </summary>
    /// <param name="conParameters">Параметры соединения.</param>
    /// <param name="subParameters">Параметры потока.</param>
    /// <returns>Флаг успешности установки в параметрах устройства.</returns>
    public delegate bool SetDeviceParametersDelegate(ConnectionParameters conParameters, SubStreamParameters subParameters);
}
