using System;
using System.Collections.Generic;

namespace Gardalor.Archiving
{
    public delegate void StopInteractiveSearchHandler(bool isCanceled, bool noMoreResults, Dictionary<Guid, FramePartLink> channelsLastMap, int pageNumber);
}
