/*
 * Wraps a CancellationTokenSource so report building can poll for cancellation and run actions on
 * the UI thread. Cancellation is checked before dispatch and again on the UI thread just before
 * the action runs.
 */
using System;
using System.Threading;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.GUI.FrameExtensions;

namespace Gardalor.GUI.Reports
{
    public class ReporBuildingContext : IReporBuildingContext
    {
        private readonly CancellationTokenSource _cancellationTokenSource;

        public ReporBuildingContext(CancellationTokenSource cancellationTokenSource)
        {
            _cancellationTokenSource = cancellationTokenSource;
        }

        public void ThrowIfCancellationRequested()
        {
            _cancellationTokenSource.Token.ThrowIfCancellationRequested();
        }

        public void InvokeUiSync(Action action)
        {
            ThrowIfCancellationRequested();
            // Exceptions from the action, including a cancellation seen on the UI side, are caught
            // inside the delegate and kept here. They are then rethrown on the calling thread
            // after InvokeIfRequired returns, so they reach the report code instead of the UI
            // dispatcher.
            Exception uiException = null;

            GUIcommon.InvokeIfRequired(() => {
                try
                {
                    ThrowIfCancellationRequested();
                    action();
                }
                catch (Exception ex)
                {
                    uiException = ex;
                }
            });

            if (uiException != null)
            {
                throw uiException;
            }
        }
    }
}
