using System;
using System.Collections.Generic;
using Gardalor.Search;

namespace Gardalor.Archiving.InteractiveSearch
{
    [Serializable]
    public class InteractiveSearchParams : SearchParams
    {
        public InteractiveSearchParams()
        {
        }

        public InteractiveSearchParams(InteractiveSearchParams source)
        {
            fromTime = source.fromTime;
            toTime = source.toTime;
            objectsNum = source.objectsNum;
            IndexatorParams = source.IndexatorParams;
            ChannelParams = source.ChannelParams == null ? null : new List<InteractiveSearchChannelParams>(source.ChannelParams);
        }

        public IndexatorSearchParams IndexatorParams { get; set; }

        public List<InteractiveSearchChannelParams> ChannelParams { get; set; }
    }
}
