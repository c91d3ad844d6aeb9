namespace Gardalor.GUI.Gis.UIObjects.GroupObject
{
    public partial class GroupItemView
    {
        public GroupItemView()
        {
            InitializeComponent();
        }
    }
}
