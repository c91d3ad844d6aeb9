using System;

namespace Gardalor.Discovery {
	/// <summary>
	/// Данный класс содержит данные об устройстве, найденном в процессе обнаружения
	/// </summary>
	public class DeviceInformation {
		/// <summary>
		/// Идентификатор драйвера, с которым совместимо устройство
		/// </summary>
		public Guid BrandId;

		/// <summary>
		/// IP-адрес, по которому осуществляется связь с устройством
		/// </summary>
		public string IpAddress;

		/// <summary>
		/// Производитель устройства
		/// </summary>
		public string BrandName;

		/// <summary>
		/// Модель устройства
		/// </summary>
		public string ModelName;

		/// <summary>
		/// TCP-порт, по которому осуществляется связь с устройством через CGI
		/// </summary>
		public int CgiPort;

		/// <summary>
		/// URL-строка для прямого доступа к видеопотоку
		/// </summary>
		public string MediaPath;

		/// <summary>
		/// Логин устройства по умолчанию
		/// </summary>
		public string DefaultLogin;

		/// <summary>
		/// Пароль устройства по умолчанию
		/// </summary>
		public string DefaultPassword;
	}
}
