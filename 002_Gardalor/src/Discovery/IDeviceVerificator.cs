/*
 * Verificators rate how closely a device was identified, and IComparable lets them be ordered.
 */
using System;

namespace Gardalor.Discovery
{
    public interface IDeviceVerificator: IComparable<IDeviceVerificator>
    {
        VerificationType IdentifyDevice(DeviceInformation deviceInformation);
    }

    public enum VerificationType
    {
        OnlyBrand,
        BrandAndModel,
        NotDefined
    }
}
