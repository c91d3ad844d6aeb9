using GUISDK.Controls.Trees.ViewModels.Gis;

namespace Gardalor.GUI.Gis.ChannelsSelector.Io
{
    public class IoDragAndDropableItem
    {
        public IoTreeViewModelContent IoTreeViewModelContent { get; set; }
    }
}
