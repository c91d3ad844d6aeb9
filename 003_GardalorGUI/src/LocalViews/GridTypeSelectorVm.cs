/*
 * Holds the grid layouts offered to the user and the current choice, and disables layouts whose
 * capacity is below the camera count. Callers pass the count through UpdateGridTypesAvailability
 * or UpdateGridTypeSelector. If the chosen layout becomes too small, GridTypesHelper picks a
 * replacement from the same list. Every assignment of the selection raises GridTypeChanged and
 * logs a usage entry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Gardalor.Config;
using GUISDK.Helpers;
using ReportUsage = UsageReporter;

namespace Gardalor.GUI.LocalViews
{
    public class GridTypeSelectorVm : BaseViewModel
    {
        public GridTypeSelectorVm(GridTypes selectedGridType, List<GridTypes> availableGridTypes)
        {
            AvailableGridTypes = new ObservableCollection<GridTypeItemVm>();

            foreach (var gridType in availableGridTypes)
            {
                var gridTypeItem = new GridTypeItemVm(gridType, true);
                AvailableGridTypes.Add(gridTypeItem);

                // Assigning here runs the full setter, so a usage entry is logged while
                // GridTypeChanged can have no subscribers yet. If selectedGridType is not in the
                // list, nothing is assigned.
                if (gridType == selectedGridType)
                    SelectedGridType = gridTypeItem;
            }

            GridSelectionAvailable = true;
        }
        

        public ObservableCollection<GridTypeItemVm> AvailableGridTypes
        {
            get { return NotifyPropertyGet(() => AvailableGridTypes); }
            set { NotifyPropertySet(() => AvailableGridTypes, value); }
        }

        public GridTypeItemVm SelectedGridType
        {
            get { return NotifyPropertyGet(() => SelectedGridType); }
            set
            {
                NotifyPropertySet(() => SelectedGridType, value);
                // Raised on every assignment, including one that repeats the current item.
                GridTypeChanged?.Invoke();
                ReportUsage.LogUsage("ChangeGridTypeFromMainPanel", SelectedGridType.GridType.ToString());
            }
        }

        public bool GridSelectionAvailable
        {
            get { return NotifyPropertyGet(() => GridSelectionAvailable); }
            set { NotifyPropertySet(() => GridSelectionAvailable, value); }
        }


        public event System.Action GridTypeChanged;

        public void UpdateGridTypesAvailability(int camerasCount)
        {
            foreach (var gridType in AvailableGridTypes)
            {
                var gridTypeCapacity = gridType.GridType.TypeCapacity();
                // A layout stays enabled only while it can hold every camera: with a capacity of
                // 4, a count of 4 keeps it enabled and a count of 5 disables it.
                gridType.IsAvailable = camerasCount <= gridTypeCapacity;
            }

            if (!SelectedGridType.IsAvailable)
                UpdateSelectedGridType(camerasCount);
        }

        public void UpdateSelectedGridType(int camerasCount)
        {
            var availableGridTypes = AvailableGridTypes.Select(grid => grid.GridType).ToList();
            var minGridTypeOfCurrentCamerasCount = 
                GridTypesHelper.GetGridTypeWithSuitableCapacity(camerasCount, availableGridTypes);

            SelectedGridType = AvailableGridTypes.FirstOrDefault(grid => grid.GridType == minGridTypeOfCurrentCamerasCount);
        }

        public void UpdateGridTypeSelector(GridTypes currentGridType, int camerasCount)
        {
            SelectedGridType = AvailableGridTypes.FirstOrDefault(grid => grid.GridType == currentGridType);
            // Availability is checked after the selection is set, so a requested layout that is
            // too small for the camera count is replaced at once.
            UpdateGridTypesAvailability(camerasCount);
        }
    }
}
