using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI.Doorphone
{
	/// <summary>
	/// Параметры инициализации вьювера домофонных видеофедов
	/// </summary>
	internal class DoorphoneRtViewerInitParams : RtViewerInitParams
	{
		/// <summary>
		/// Включена ли отправка звука?
		/// </summary>
		public override bool IsSoundTransmissionEnabled => true;

		/// <summary>
		/// Включен ли прием звука?
		/// </summary>
		public override bool IsSoundReceivingEnabled => true;

		/// <summary>
		/// Уровень громости
		/// </summary>
		public override int SoundVolume => 100;

		/// <summary>
		/// Дуплексный звук
		/// </summary>
		public override bool IsDuplexSoundMode => true;

		public DoorphoneRtViewerInitParams(ITimeZoneSettingsProvider timeZoneSettingsProvider) : 
			base(timeZoneSettingsProvider)
		{}
	}
}
