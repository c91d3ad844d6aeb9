/*
 * Maps a signature status to the icon and the brush the viewer shows for it, in three groups.
 * Valid and Undefined are success, DataFileNotFound and UntrustedCertificate are warning, and
 * InvalidHash and CorruptedSignature are error. The icons and brushes are settable properties
 * returned as they were set, so an unset one yields null. Both converters work in one direction
 * only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Gardalor.GUI.Security.DigitalSignature;

namespace Gardalor.GUI.Security.DigitalSignature
{
    public class SignatureStatusToIconConverter : IValueConverter
    {
        public PathGeometry WarningCircleIcon { get; set; }
        
        public PathGeometry ErrorTriangleIcon { get; set; }
        
        public PathGeometry SuccessIcon { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a boxed DigitalSignatureStatus, null included, throws instead
            // of falling back to a default icon.
            if (!(value is DigitalSignatureStatus))
            {
                throw new ArgumentException(null, nameof(value));
            }

            var status = (DigitalSignatureStatus) value;
            switch (status)
            {
                // Undefined gets the success icon, the same as Valid.
                case DigitalSignatureStatus.Undefined:
                case DigitalSignatureStatus.Valid:
                    return SuccessIcon;
                case DigitalSignatureStatus.DataFileNotFound:
                case DigitalSignatureStatus.UntrustedCertificate:
                    return WarningCircleIcon;
                case DigitalSignatureStatus.InvalidHash:
                case DigitalSignatureStatus.CorruptedSignature:
                    return ErrorTriangleIcon;
                // Reached by any status value not listed above, such as
                // (DigitalSignatureStatus)99. Such a value needs a case here and in
                // SignatureStatusToBrushConverter, or the binding throws.
                default:
                    throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        /// <summary>
        /// A status cannot be rebuilt from an icon, so two-way bindings are not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

namespace Gardalor.GUI.Security.DigitalSignature
{
    /// <summary>
    /// Uses the same grouping as SignatureStatusToIconConverter, which keeps the icon and the
    /// colour of a status in the same group. The two switches must change together.
    /// </summary>
    public class SignatureStatusToBrushConverter : IValueConverter
    {
        public SolidColorBrush ErrorColorBrush { get; set; }
        
        public SolidColorBrush WarningColorBrush { get; set; }
        
        public SolidColorBrush SuccessColorBrush { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws for null or non-status values, like the icon converter.
            if (!(value is DigitalSignatureStatus))
            {
                throw new ArgumentException(null, nameof(value));
            }

            var status = (DigitalSignatureStatus) value;
            switch (status)
            {
                case DigitalSignatureStatus.Undefined:
                case DigitalSignatureStatus.Valid:
                    return SuccessColorBrush;
                case DigitalSignatureStatus.DataFileNotFound:
                case DigitalSignatureStatus.UntrustedCertificate:
                    return WarningColorBrush;
                case DigitalSignatureStatus.InvalidHash:
                case DigitalSignatureStatus.CorruptedSignature:
                    return ErrorColorBrush;
                default:
                    throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
