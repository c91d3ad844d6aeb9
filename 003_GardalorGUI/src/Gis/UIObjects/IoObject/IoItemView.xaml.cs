namespace Gardalor.GUI.Gis.UIObjects.IoObject
{
    public partial class IoItemView
    {
        public IoItemView()
        {
            InitializeComponent();
        }
    }
}
