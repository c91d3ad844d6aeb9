using System;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Этот класс, представляющий общие возможности данного устройства
	/// </summary>
	[Serializable]
    public class DeviceCapabilities {

		/// <summary>
		/// Версия микропрограммы, обеспечивающей содержимое класса.
		/// </summary>
		public readonly string FirmwareVersion;

		public DeviceCapabilities(string firmwareVersion) {
			FirmwareVersion = firmwareVersion;
		}

	}
}
