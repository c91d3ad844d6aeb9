using System.Threading;
using Gardalor.Threading;

namespace Gardalor
{
    public sealed class ClientExecutionContext : IExecutionContext
    {
        private readonly SynchronizationContext _synchronizationContext;
        private string _suppressedBy;

        public ClientExecutionContext(SynchronizationContext synchronizationContext)
        {
            _synchronizationContext = synchronizationContext;
        }

        public bool IsCirculationSuppressed()
        {
            return _suppressedBy != null;
        }

        public void SuppressOperationRecirculation(string owner)
        {
            _suppressedBy = owner;
        }

        public void RestoreOperationRecirculation()
        {
            _suppressedBy = null;
        }

        /// <summary>The context on which queued data is handed to its handlers.</summary>
        public SynchronizationContext GetPerformanceAlarmTimeout()
        {
            return _synchronizationContext;
        }

        public bool IsTrackingExecution() => IsCirculationSuppressed();

        public void StartTrackingExecution(string owner) => SuppressOperationRecirculation(owner);

        public SynchronizationContext GetCurExecContext() => GetPerformanceAlarmTimeout();

        public void ReleaseContext() => RestoreOperationRecirculation();
    }
}
