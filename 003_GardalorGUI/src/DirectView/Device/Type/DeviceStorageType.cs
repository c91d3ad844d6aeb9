namespace Gardalor.DirectView.Device.Type
{
    public enum DeviceStorageType
    {
        None,
        CCDSS
    }
}
