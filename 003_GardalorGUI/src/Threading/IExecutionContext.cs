using System.Threading;

namespace Gardalor.Threading
{
    public interface IExecutionContext
    {
        bool IsTrackingExecution();

        void StartTrackingExecution(string owner);

        SynchronizationContext GetCurExecContext();

        void ReleaseContext();
    }
}
