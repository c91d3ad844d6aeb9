namespace Gardalor.GUI.Gis.ChannelsSelector
{
    public partial class ChannelsView
    {
        public ChannelsView()
        {
            InitializeComponent();
        }
    }
}
