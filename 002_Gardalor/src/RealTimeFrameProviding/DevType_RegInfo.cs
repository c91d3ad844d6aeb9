using System;
using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.Discovery;
using Gardalor.OutputSound;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Информация о поддерживаемом драйвером типе устройств
	/// </summary>
	public class DevType_RegInfo {

		/// <summary>
		/// Код типа устройства, основанного на драйвере
		/// </summary>
		public Guid DeviceTypeGuid;

		/// <summary>
		/// Коды иных типов устройств, которые согласованы с кодом основного типа устройств и
		/// загружаются данным драйвером
		/// </summary>
		public Guid[] DeviceAlternativeGuids;

		public string DevTypeBrandName;
		public string DevTypeModelName;

		/// <summary>
		/// Информация о механизме обнаружения устройств
		/// </summary>
		public CamDiscoveryInfo DiscoveryInfo;

		public DevType_Capabilities Capabilities;

		/// <summary>
		/// Список поддерживаемых видов обзора
		/// </summary>
		public PanoramicMode[] PanoramicModes;

		/// <summary>
		/// Метод обратного вызова для установки параметров устройства
		/// </summary>
		public SetDeviceParametersDelegate SetDeviceParameters;

		/// <summary>
		/// Метод обратного вызова для получения API устройства
		/// </summary>
		public GetCameraServiceDelegate GetCameraService;

		/// <summary>
		/// Метод обратного вызова для получения дополнительных возможностей устройств данного типа
		/// </summary>
		public GetAdditionalCapabilitiesDelegate GetAdditionalCapabilities;

		/// <summary>
		/// Сетевые порты, которые должны быть открыты для обеспечения связи с устройством.
		/// </summary>
		public List<ExternalNetworkPortDescriptor> ExternalNetworkPortDescriptors;

		/// <summary>
		/// Возможность воспроизведения звука.
		/// </summary>
		public OutputSoundCodec SupportedOutputSoundCodec;

		/// <summary>
		/// Метод получения кодека воспроизведения звука
		/// </summary>
		public GetOutputSoundCodec GetOutputSoundCodec;

		/// <summary>
		/// Позволяет получить объект DeviceFinder, осуществляющий поиск устройств поддерживаемого типа.
		/// </summary>
		public GetDeviceFinderDelegate GetDeviceFinder;

		public List<VideoResolutions> AvailableResolutions = new List<VideoResolutions>();

	}
}
