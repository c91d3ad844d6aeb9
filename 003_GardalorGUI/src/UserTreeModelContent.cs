/*
 * Tree node content carrying a Guid Id, settable after construction.
 */
using GUISDK;
using System;

namespace Gardalor.GUI
{
    public class UserTreeModelContent : TreeViewModelContent
    {
        #region Properties

        public Guid Id { get; set; }

        #endregion
    }
}
