/*
 * Tree node content holding one EventCategories value, settable after construction.
 */
using Gardalor.RealTimeFrameProviding;
using GUISDK;

namespace Gardalor.GUI
{
    public class EventCategoryTreeModelContent : TreeViewModelContent
    {
        #region Properties

        public EventCategories EventCategory { get; set; }

        #endregion
    }
}
