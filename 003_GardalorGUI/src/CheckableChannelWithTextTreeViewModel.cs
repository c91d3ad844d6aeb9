using GUISDK;

namespace Gardalor.GUI
{
    public class CheckableChannelWithTextTreeViewModel : CheckableChannelTreeViewModel
    {
        public CheckableChannelWithTextTreeViewModel(ISecObjectDescription description, TreeItemType treeItemType)
            : base(description, treeItemType)
        {
        }

        public string AdditionalText
        {
            get { return NotifyPropertyGet(() => AdditionalText); }
            set { NotifyPropertySet(() => AdditionalText, value); }
        }
    }
}
