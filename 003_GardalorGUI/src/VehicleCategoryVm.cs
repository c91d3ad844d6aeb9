/*
 * View model for one selectable vehicle category, holding the category and its on/off state and
 * reporting state changes through ActivityStateChanged.
 */
using System;
using System.Linq.Expressions;
using Gardalor.Analysis;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    internal class VehicleCategoryVm : BaseViewModel
    {
        public VehicleCategoryVm(VehicleCategories category, bool isActive)
        {
            Category = category;

            IsActive = isActive;
        }

        public event EventHandler<EventArg<bool>> ActivityStateChanged;

        public VehicleCategories Category { get; }

        public bool IsActive
        {
            get { return NotifyPropertyGet(() => IsActive); }
            set
            {
                // Reading the old value first lets the event fire only on a real change, so
                // setting the same value again raises nothing.
                var prevValue = IsActive;
                NotifyPropertySet(() => IsActive, value);
                if (IsActive != prevValue)
                {
                    ActivityStateChanged?.Invoke(this, new EventArg<bool>(IsActive));
                }
            }
        }
    }
}
