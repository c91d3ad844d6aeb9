namespace Gardalor.GUI.Gis.MainView
{
    public partial class GisView
    {
        public GisView()
        {
            InitializeComponent();
        }
    }
}
