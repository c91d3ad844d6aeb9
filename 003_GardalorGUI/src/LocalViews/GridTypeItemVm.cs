/*
 * View-model item for one grid layout in the selector: the layout is fixed when the item is built,
 * while IsAvailable can change later as the camera count changes.
 */
using System.Linq.Expressions;
using Gardalor.Config;
using GUISDK.Helpers;

namespace Gardalor.GUI.LocalViews
{
    public class GridTypeItemVm : BaseViewModel
    {
        public GridTypeItemVm(GridTypes gridType, bool isAvailable)
        {
            GridType = gridType;
            IsAvailable = isAvailable;
        }

        public bool IsAvailable
        {
            get { return NotifyPropertyGet(() => IsAvailable); }
            set { NotifyPropertySet(() => IsAvailable, value); }
        }

        public GridTypes GridType { get; }
    }
}
