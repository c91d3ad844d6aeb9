/*
 * Holds the current grid type and the available types, sets a new type, and raises an event when
 * either changes.
 */
using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public interface IGridTypesController : IInitializableExternalData
    {
        event Action AvailableGridTypesChanged;

        event Action GridTypeChanged;

        GridTypes CurrentGridType { get; }

        List<GridTypes> AvailableGridTypes { get; }

        void SetGridType(GridTypes newGridType);
    }
}
