using System;

namespace Gardalor.GUI
{
    public delegate void InteractiveSearchPatternSelectedEventHandler(int placeIndex, Guid channelId);
}
