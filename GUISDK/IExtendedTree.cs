namespace GUISDK
{
    public interface IExtendedTree
    {
        TreeViewModel TopVisibleNode { get; set; }

        void ExpandAllTree(bool isExpanded);

        void AfterInitializeTree();
    }
}
