namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Делегат для получения экхемпляра провайдера видеопотоков для указанного канала и подстримов.
    /// </summary>
    /// <param name="conParameters">Параметры соединения.</param>
    /// <param name="subParameters">Массив параметров потоков.</param>
    /// <returns>Провайдер видеоданных с параметрами потоков, определёнными в subParameters.</returns>
    public delegate ICameraServiceProvider GetCameraServiceDelegate(ConnectionParameters conParameters, SubStreamParameters[] subParameters);
}
