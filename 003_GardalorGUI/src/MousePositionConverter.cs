using System;

namespace Gardalor.GUI
{
	internal static class MousePositionConverter
	{
		public static double DateTimeToAbsolutePosition(DateTime dateTimeLocal, DateTime minDateTime, DateTime maxDateTime, double actualWidth)
		{
			var timeSpanAll = (maxDateTime - minDateTime).Ticks;

			return (double)(dateTimeLocal - minDateTime).Ticks / timeSpanAll * actualWidth;
		}

		public static DateTime AbsolutePositionToDateTime(
			double absolutePos,
			double actualWidth,
			DateTime minDateTime,
			DateTime maxDateTime)
		{
			var position = absolutePos / actualWidth;
			var timeSpanAll = (maxDateTime - minDateTime).Ticks;

			return minDateTime.AddTicks((long)(position * timeSpanAll));
		}

		/// <summary>
		/// Изменение абсолютной позиции для любого элемента
		/// в зависимости от ширины родительского контейнера
		/// и ширины элемента
		/// </summary>
		/// <param name="absolutePos">Абсолютная позиция (например, координата ползунка на шкале)</param>
		/// <param name="parentContainerWidth">Ширина контейнера</param>
		/// <param name="elementWidth">Ширина элемента</param>
		public static double ChangeAbsolutePositionDependingOnElementWidth(double absolutePos,
																			double parentContainerWidth,
																			double elementWidth)
		{
			if (absolutePos + elementWidth >= parentContainerWidth)
			{
				absolutePos -= elementWidth;
			}
			else
			{
				absolutePos += 5;
			}

			return absolutePos;
		}
	}
}
