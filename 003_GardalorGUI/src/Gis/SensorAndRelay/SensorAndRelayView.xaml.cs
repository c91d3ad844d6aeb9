namespace Gardalor.GUI.Gis.SensorAndRelay
{
    public partial class SensorAndRelayView
    {
        public SensorAndRelayView()
        {
            InitializeComponent();
        }
    }
}
