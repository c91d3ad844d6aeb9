namespace Gardalor.Discovery {
	/// <summary>
	/// Осуществляет поиск имеющихся устройств.
	/// После вызова StopSearch() вызовы DeviceFound больше не должны происходить,
	/// а все используемые ресурсы должны быть освобождены.
	/// </summary>
	public abstract class DeviceFinder {

		/// <summary>
		/// Вызывается при обнаружении устройства.
		/// </summary>
		public DeviceFoundDelegate DeviceFound;

		/// <summary>
		/// Запускает поиск устройств.
		/// </summary>
		public abstract void StartSearch();

		/// <summary>
		/// Останавливает поиск устройств.
		/// </summary>
		public abstract void StopSearch();

	}
}
