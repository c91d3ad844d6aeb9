using System;

namespace Gardalor {

	/// <summary>
	/// Класс, содержащий сведения о поддерживаемых камерой PTZ-функциях
	/// </summary>
	[Serializable]
	public class PtzCapabilities {

		/// <summary>
		/// Индикатор наведения камеры на "домашнюю" позицию
		/// </summary>
		public bool HomePositionSupports;

		/// <summary>
		/// Индикатор наведения камеры на заданную позицию
		/// </summary>
		public bool MoveToSupports;

		/// <summary>
		/// Индикатор приближения по выделенной области
		/// </summary>
		public bool AreaZoomSupports;

		/// <summary>
		/// Индикатор приближения
		/// </summary>
		public bool ZoomSupports;

		/// <summary>
		/// Индикатор плавного зума
		/// </summary>
		public bool ContiniousZoomSupports;

		/// <summary>
		/// Индикатор приближения камера на заданный уровень
		/// </summary>
		public bool AbsoluteZoomSupports;

		/// <summary>
		/// Индикатор зума на крайнее приближение и отдаление
		/// </summary>
		public bool MaxMinZoomSupports;

		/// <summary>
		/// Индикатор автофокуса
		/// </summary>
		public bool AutoFocusSupports;

		/// <summary>
		/// Индикатор регулировки фокусного расстояния
		/// </summary>
		public bool ManualFocusSupports;

		/// <summary>
		/// Индикатор плавной фокусировки
		/// </summary>
		public bool ContiniousFocusSupports;

		/// <summary>
		/// Индикатор автоматической установки диафрагмы
		/// </summary>
		public bool AutoIrisSupports;

		/// <summary>
		/// Индикатор ручного управления диафрагмой
		/// </summary>
		public bool ManualIrisSupports;

		/// <summary>
		/// Индикатор управления ИК-подсветкой
		/// </summary>
		public bool InfraredLightSupports;

		/// <summary>
		/// Индикатор управления стеклоочистителем
		/// </summary>
		public bool WipersControlSupports;

		/// <summary>
		/// Индикатор управления стеклоочистителем и подачей жидкости
		/// </summary>
		public bool WasherControlSupports;

		/// <summary>
		/// Поддерживаемые направления шагового движения
		/// </summary>
		public PanTiltDirection SupportedStepMoveDirections;

		/// <summary>
		/// Поддерживаемые направления плавного движения
		/// </summary>
		public PanTiltDirection SupportedContiniousMoveDirections = PanTiltDirection.Any;
	}
}
