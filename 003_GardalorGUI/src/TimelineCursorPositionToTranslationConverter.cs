/*
 * A WPF multi-binding converter that computes the cursor label's offset using the same comparison
 * as the corner-radius converter, so the rounded side and the offset agree. When the third value
 * is greater than the first minus the second, it returns the third value minus the second.
 * Otherwise it returns the third value plus a border thickness. A missing or non-double input
 * yields zero.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Gardalor.GUI
{
	/// <summary>
	/// Практическая реализация интерфейса преобразователя для преобразования значений из свойства координат курсора в
	/// свойство перемещения ТАЛ.
	/// </summary>
	internal class TimelineCursorPositionToTranslationConverter : IMultiValueConverter
	{
		/// <summary>
		/// Конвертирует исходные значения в целевые значения.
		/// </summary>
		/// <param name="values">Значения источника.</param>
		/// <param name="targetType">Тип целевого свойства.</param>
		/// <param name="parameter">Это значение не используется.</param>
		/// <param name="culture">Это значение не используется.</param>
		/// <returns>Значение, производимое биндингом.</returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Each of these early exits returns a boxed int 0, while the computed paths return a
			// boxed double.
			double? cursorLeftPosition = values[0] as double?;
			if (cursorLeftPosition == null)
				return 0;

			double? cursorWidth = values[1] as double?;
			if (cursorWidth == null)
				return 0;

			double? cursorRightPosition = values[2] as double?;
			if (cursorRightPosition == null)
				return 0;

			// Unlike the corner-radius converter, this one needs a fourth value, so the values
			// array must hold at least four entries.
			double? borderBorderThickness = values[3] as double?;
			if (borderBorderThickness == null)
				return 0;

			double? cursorCenterPosition = cursorLeftPosition - cursorWidth;
			// Example: 100 and 40 give 60. A third value of 80 is greater, so the result is 80
			// minus 40, which is 40.
			if (cursorRightPosition > cursorCenterPosition)
			{
				double? deltaCursorPosition = cursorRightPosition - cursorWidth;
				return deltaCursorPosition;
			}

			// Reached when the third value is less than or equal to the difference. Example: 50
			// with a border thickness of 1 gives 51.
			double? sumCursorPosition = cursorRightPosition + borderBorderThickness;
			return sumCursorPosition;
		}

		/// <summary>
		/// Конвертирует целевые значения в исходные значения.
		/// </summary>
		/// <param name="value">Целевое значение.</param>
		/// <param name="targetTypes">Целевые значения для источника.</param>
		/// <param name="parameter">Это значение не используется.</param>
		/// <param name="culture">Это значение не используется.</param>
		/// <returns>Значения, производимые биндингом.</returns>
		/// <exception cref="NotImplementedException">Метод не реализован.</exception>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
