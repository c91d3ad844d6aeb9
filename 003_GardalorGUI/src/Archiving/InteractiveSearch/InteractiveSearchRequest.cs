using Gardalor.ClientServer;

namespace Gardalor.Archiving.InteractiveSearch
{
    public class InteractiveSearchRequest : ServerRequest
    {
        public InteractiveSearchRequest(ServerUrls serverUrls, InteractiveSearchParams searchParams, int objectsCount)
            : base(serverUrls)
        {
            SearchParams = searchParams;
            ObjectsCount = objectsCount;
        }

        public InteractiveSearchParams SearchParams { get; }

        public int ObjectsCount { get; }
    }
}
