/*
 * A WPF multi-binding converter that chooses the corner radius of the cursor label. It compares
 * the third bound value with the first minus the second. When the third value is greater, it
 * rounds the left corners. When it is smaller, it rounds the right corners. When they are equal or
 * an input is missing, all four corners get radius 2.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Gardalor.GUI
{
	/// <summary>
	/// Практическая реализация интерфейса преобразователя для преобразования значений из свойства координат курсора в
	/// свойство радиуса угла ТАЛ.
	/// </summary>
	internal class TimelineCursorPositionToCornerRadiusConverter : IMultiValueConverter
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
			CornerRadius cornerRadiusDefault = new CornerRadius(2.0);

			// Each value must be a boxed double. Any other type, including a boxed int, gives null
			// and the uniform default. Fewer than three values throw IndexOutOfRangeException on
			// indexing.
			double? cursorLeftPosition = values[0] as double?;
			if (cursorLeftPosition == null)
				return cornerRadiusDefault;

			double? cursorWidth = values[1] as double?;
			if (cursorWidth == null)
				return cornerRadiusDefault;

			double? cursorRightPosition = values[2] as double?;
			if (cursorRightPosition == null)
				return cornerRadiusDefault;

			// Example: values 100 and 40 give 60.
			double? cursorCenterPosition = cursorLeftPosition - cursorWidth;

			// With 60 from the line above, a third value of 80 is greater. The result is
			// (2,0,0,2), so the top-left and bottom-left corners are rounded.
			if (cursorRightPosition > cursorCenterPosition)
				return new CornerRadius(2.0, 0.0, 0.0, 2.0);

			// A third value of 50 is below 60, so only the top-right and bottom-right corners are
			// rounded.
			if (cursorRightPosition < cursorCenterPosition)
				return new CornerRadius(0.0, 2.0, 2.0, 0.0);

			return cornerRadiusDefault;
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
