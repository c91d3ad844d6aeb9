namespace Gardalor.Gis.States
{
    public class DeviceState
    {
        public bool IsConnected { get; set; } = true;

        public IoStatus ValueStatus { get; set; }
    }
}
