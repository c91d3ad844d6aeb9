using System;
using System.Globalization;
using System.Windows.Data;
using Gardalor.Common;

namespace Gardalor.GUI.Security.DigitalSignature
{
    /// <summary>
    /// Текст состояния подписи из описания значения <see cref="DigitalSignatureStatus"/>.
    /// </summary>
    public class SignatureStatusToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((DigitalSignatureStatus)value).GetLocalizedDescription();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
