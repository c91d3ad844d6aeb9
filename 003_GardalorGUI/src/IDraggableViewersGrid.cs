/*
 * Grid with draggable viewers, drag begin and end events, and a switch disabling dragging.
 */
using System;

namespace Gardalor.GUI
{
    public interface IDraggableViewersGrid
    {
        event Action ViewerDraggingBegin;

        event Action ViewerDraggingEnd;

        bool DraggingDisabled { get; set; }
    }
}
