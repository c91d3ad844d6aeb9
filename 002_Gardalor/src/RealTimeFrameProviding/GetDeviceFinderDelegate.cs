namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Делегат для получения экземпляра сканера ip-устройстваов.
    /// </summary>
    /// <returns>Экземпляр сканера устройств.</returns>
    public delegate Gardalor.Discovery.DeviceFinder GetDeviceFinderDelegate();
}
