namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Делегат для получения экземпляра выходного аудиопотока для указанного канала.
    /// </summary>
    /// <param name="parameters">Параметры соединения.</param>
    /// <returns>Экземпляр кодека выходного аудиопотока.</returns>
    public delegate OutputSound.OutputSoundCodec GetOutputSoundCodec(ConnectionParameters parameters);
}
