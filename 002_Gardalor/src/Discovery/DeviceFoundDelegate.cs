namespace Gardalor.Discovery {
    /// <summary>
    /// Обработчик обнаружения устройства.
    /// </summary>
    /// <param name="devInfo">Информация об обнаруженном устройстве.</param>
    public delegate void DeviceFoundDelegate(DeviceInformation devInfo);

}
