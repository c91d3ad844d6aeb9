namespace Gardalor.GUI.Gis.ToolPanel
{
    public partial class ToolPanel
    {
        public ToolPanel()
        {
            InitializeComponent();
        }
    }
}
