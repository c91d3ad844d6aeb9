namespace Gardalor.GUI.Gis.OverlaysSelector
{
    public partial class OverlaysSelectorView
    {
        public OverlaysSelectorView()
        {
            InitializeComponent();
        }
    }
}
