/*
 * Tree node content holding an archive mark priority as an integer.
 */
using GUISDK;

namespace Gardalor.GUI
{
    public class ArchiveMarkPriorityTreeModelContent : TreeViewModelContent
    {
        #region Properties

        public int Priotiy { get; set; }

        #endregion
    }
}
