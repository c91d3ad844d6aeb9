/*
 * Gives a background report build access to its cancellation token and a way to run work through
 * GUIcommon.InvokeIfRequired.
 */
using System;
using System.Threading;
using Localization;


namespace Gardalor.GUI.Reports
{
    public class ReportBuildingContext : IReportBuildingContext
    {
        private readonly CancellationTokenSource _cancellationTokenSource;

        public ReportBuildingContext(CancellationTokenSource cancellationTokenSource)
        {
            _cancellationTokenSource = cancellationTokenSource;
        }

        public void ThrowIfCancellationRequested()
        {
            _cancellationTokenSource.Token.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Checks cancellation both before and inside the delegate. Any exception the action
        /// throws, cancellation included, is caught there. It is rethrown on the calling thread
        /// once InvokeIfRequired returns, so the build's own catch blocks see it.
        /// </summary>
        public void InvokeUiSync(Action action)
        {
            ThrowIfCancellationRequested();
            Exception exception = null;

            GUIcommon.InvokeIfRequired(() =>
            {
                try
                {
                    ThrowIfCancellationRequested();
                    action();
                }
                catch (Exception e)
                {
                    exception = e;
                }
            });

            if (exception != null)
            {
                throw exception;
            }
        }
    }
}
