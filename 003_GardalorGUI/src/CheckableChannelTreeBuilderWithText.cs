namespace Gardalor.GUI
{
    public class CheckableChannelTreeBuilderWithText : CheckableChannelTreeBuilder
    {
        protected override CheckableChannelTreeViewModel CreateNode(ISecObjectDescription description, TreeItemType treeItemType)
        {
            return new CheckableChannelWithTextTreeViewModel(description, treeItemType);
        }
    }
}
