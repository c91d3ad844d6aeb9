/*
 * Tree node content for an archive mark category: its name and Guid are set once in the
 * constructor and are read-only from outside.
 */
using GUISDK;
using System;

namespace Gardalor.GUI
{
    public class ArchiveMarkCategoryTreeModelContent : TreeViewModelContent
    {
        #region Constructors

        public ArchiveMarkCategoryTreeModelContent(string categoryName, Guid categoryId)
        {
            CategoryName = categoryName;
            CategoryId = categoryId;
        }

        #endregion



        #region Properties

        public string CategoryName { get; private set; }

        public Guid CategoryId { get; private set; }

        #endregion
    }
}
