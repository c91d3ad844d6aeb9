namespace Gardalor.GUI.Gis.UIObjects.Camera
{
    public partial class CameraItemView
    {
        public CameraItemView()
        {
            InitializeComponent();
        }
    }
}
