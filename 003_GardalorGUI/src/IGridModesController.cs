/*
 * Holds the current grid mode and sets it, optionally with a selected camera, raising
 * GridModeChanging with arguments and GridModeChanged.
 */
using System;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public interface IGridModesController
    {
        event Action GridModeChanged;

        event Action<GridModeChangingEventArgs> GridModeChanging;

        GridModes CurrentGridMode { get; }

        void SetGridMode(GridModes gridMode);

        void SetGridMode(GridModes gridMode, Guid selectedCameraId);
    }
}
