using System;

namespace Gardalor.Search
{
    [Serializable]
    public class SearchParams
    {
        public DateTime fromTime;

        public DateTime toTime;

        public int objectsNum;
    }
}
