/*
 * Does the same time-to-divisions arithmetic as the offset converter but without the width
 * correction, giving the raw distance from the time to the start in scale divisions. A missing
 * time, start or division size, or a zero division size, returns 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Gardalor.GUI.Timeline
{
    internal class TimeSpanToPixelsMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var valueDateTime = values[0] as DateTime?;
            if (!valueDateTime.HasValue)
                return 0;

            var startDateTime = values[1] as DateTime?;
            if (!startDateTime.HasValue)
                return 0;

            var timeSpanPerScaleDivision = values[2] as TimeSpan?;
            if (!timeSpanPerScaleDivision.HasValue) 
                return 0;

            // Guards the division below against a zero divisor.
            if (timeSpanPerScaleDivision.Value == TimeSpan.Zero)
                return 0;

            double offset = (double)(startDateTime.Value - valueDateTime.Value).Ticks / timeSpanPerScaleDivision.Value.Ticks;

            return offset;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
