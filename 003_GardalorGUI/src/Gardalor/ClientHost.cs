using System.Threading;
using Gardalor.Threading;

namespace Gardalor
{
    public sealed class ClientHost : IExecutionContextFactory
    {
        private readonly object _lock = new object();
        private ClientExecutionContext _context;

        public ClientExecutionContext GetContext()
        {
            lock (_lock)
            {
                return _context ?? (_context = new ClientExecutionContext(SynchronizationContext.Current ?? new SynchronizationContext()));
            }
        }

        public IExecutionContext CreateForDesignerWindow()
        {
            return new ClientExecutionContext(SynchronizationContext.Current ?? new SynchronizationContext());
        }
    }
}
