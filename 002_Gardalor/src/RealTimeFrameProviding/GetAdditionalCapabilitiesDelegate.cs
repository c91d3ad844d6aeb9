namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Делегат для получения возможностей канала поверх возможностей типа устройства.
    /// </summary>
    /// <param name="parameters">Параметры соединения, для которых получаются возможности.</param>
    /// <returns>Возможности канала.</returns>
    public delegate OnvifDeviceCapabilities GetAdditionalCapabilitiesDelegate(ConnectionParameters parameters);
}
