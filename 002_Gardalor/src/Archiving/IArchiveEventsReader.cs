using System.Threading.Tasks;

namespace Gardalor.Archiving
{
    public interface IArchiveEventsReader
    {
        Task<FindUnifiedLogEventsResult> FindUnifiedLogEventsAsync(UnifiedLogEventsSearchParams searchParams);
    }
}
