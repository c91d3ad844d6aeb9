/*
 * Callback signature for a channel dropped onto the grid place at placeIndex.
 */
using System;

namespace Gardalor.GUI
{
    public delegate void GridDragAndDroppedToPlaceEventHandler(int placeIndex, Guid channelId);
}
