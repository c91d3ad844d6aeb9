/*
 * Event data that carries a camera's Guid and a place index; both are fixed when the object is
 * constructed.
 */
using System;

namespace Gardalor.GUI;

public class CameraSelectedEventArgs : EventArgs
{
    public CameraSelectedEventArgs(Guid cameraId, int placeIndex)
    {
        CameraId = cameraId;
        PlaceIndex = placeIndex;
    }

    public Guid CameraId { get; private set; }

    public int PlaceIndex { get; private set; }
}
