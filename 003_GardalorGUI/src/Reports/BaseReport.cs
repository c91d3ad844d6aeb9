/*
 * Runs report generation in the background for subclasses, which supply input validation, a
 * per-build state object and the build itself. Each BuildReport call cancels the previous build's
 * token source and creates a new one. It then starts a fresh Task that first waits for the
 * previous task and checks cancellation on both sides of BuildReportInBackgroundThread. Failures
 * become a message sent to ExeptionOccured through GUIcommon.InvokeIfRequired. Subclasses report
 * success themselves with RaiseSuccesCompletedSync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Localization;

namespace Gardalor.GUI.Reports
{
    public abstract class BaseReport<TReportState> : IReport
    {
        #region Nested types

        /// <summary>
        /// Everything one build task needs, passed as the Task state so a running build never reads
        /// the fields that the next BuildReport call overwrites.
        /// </summary>
        private class BuildState
        {
            public readonly CancellationTokenSource CancellationTokenSource;
            public readonly Task PreviewBuildTask;
            public readonly TReportState PluginReportState;

            public BuildState(CancellationTokenSource cancellationTokenSource, Task previewBuildTask, TReportState pluginReportState)
            {
                CancellationTokenSource = cancellationTokenSource;
                PreviewBuildTask = previewBuildTask;
                PluginReportState = pluginReportState;
            }
        }

        #endregion


        /// <summary>
        /// 65 seconds. If the previous build has not ended by then, the new build goes ahead
        /// anyway, because the result of Wait is not checked.
        /// </summary>
        private const int WaitPreviewTaskMs = 65000;

        private CancellationTokenSource _currentCancellationTokenSource;
        private Task _currentBuildReportTask;

        #region protected abstract members

        public abstract Guid PluginId { get; }

        public abstract object GetSettingsControl();

        public abstract object GetPresentationControl();

        protected abstract bool IsInvalidInputParams(out ReportBuildingException exception);

        protected abstract TReportState CreateReportState();

        protected abstract void BuildReportInBackgroundThread(TReportState pluginReportState, IReportBuildingContext reportBuildingContext);

        #endregion protected abstract members

        #region protected virtual members

        public virtual string ButtonReportText
        {
            get { return Strings.GUI.Report.BuildReport; }
        }

        public virtual bool IsAutoBuildReportAtStartup
        {
            get { return false; }
        }

        public virtual bool IsReportContentScrollDisabled
        {
            get { return false; }
        }

        #endregion

        public event Action SuccesCompleted;

        public event Action<string> ExeptionOccured;

        public virtual void Dispose()
        {
            // Cancels the running build, if any, and clears the field. A build cancelled this way
            // ends silently through OperationCanceledException.
            var cts = _currentCancellationTokenSource;
            if (cts == null)
            {
                return;
            }

            cts.Cancel();

            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if (_currentCancellationTokenSource != null)
            {
                _currentCancellationTokenSource = null;
            }
        }

        public void BuildReport()
        {
            try
            {
                ReportBuildingException reportBuildingException;
                if (IsInvalidInputParams(out reportBuildingException))
                {
                    // A validation failure is reported below and leaves before the cancel step, so
                    // a build already running is left untouched.
                    throw reportBuildingException;
                }

                // Cancelling the old token lets the old task stop at its next check; the new task
                // still waits for it.
                _currentCancellationTokenSource?.Cancel();

                _currentCancellationTokenSource = new CancellationTokenSource();
                var prevTask = _currentBuildReportTask;
                
                // Created on the caller's thread, before the task starts.
                var pluginReportState = CreateReportState();
                var buildState = new BuildState(_currentCancellationTokenSource, prevTask, pluginReportState);
                _currentBuildReportTask = new Task(BuildReportAction, buildState); // Create new task, cuz completed task by Cancel() can't be restarted
                _currentBuildReportTask.Start();
            }
            catch (ReportBuildingException reportBuildingException)
            {
                // The exception's message is shown as it is, so it must already be localized.
                RaiseExeptionOccuredSync(reportBuildingException.LocalizedMessage);
            }
            catch (Exception exception)
            {
                var message = Strings.GUI.Report.MessageReportBuildFail;
                Logger.Error(exception, message);
                RaiseExeptionOccuredSync(message);
            }
        }

        void IReport.CancelReportBuilding()
        {
            // Takes the same steps as Dispose: it cancels the current token source and clears the
            // field, so the next BuildReport starts with a fresh one.
            var cts = _currentCancellationTokenSource;
            if (cts == null)
            {
                return;
            }

            cts.Cancel();

            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if (_currentCancellationTokenSource != null)
            {
                _currentCancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Показывает сообщение в диалоге отчетов.
        /// </summary>
        protected void ShowInfo(System.Windows.Media.Visual owner, string localizedMessage)
        {
            GUIcommon.ShowInfo(owner, localizedMessage);
        }

        protected TimeSpan GetPointInterval(FindSpecialEventsResult result, int pointCount)
        {
            // Spans from the first to the last element's EventTime, so Events must hold at least
            // one element.
            var times = result.Events;
            var prevFinishTime = times[times.Length - 1].RawEvent.EventTime;
            var prevStartTime = times[0].RawEvent.EventTime;
            // The cast applies before the division. Events one minute apart with pointCount 7 give
            // 60000 / 7 = 8571 ms by integer division. A pointCount of zero throws.
            return new TimeSpan(0, 0, 0, 0, (int)(prevFinishTime - prevStartTime).TotalMilliseconds / pointCount);
        }

        #region private members

        private void BuildReportAction(object state)
        {
            try
            {
                var buildState = (BuildState) state;
                var reportBuildingContext = new ReportBuildingContext(buildState.CancellationTokenSource);
                var prevTask = buildState.PreviewBuildTask;
                if (prevTask != null)
                {
                    // Builds run one after another: this task blocks its own thread on the
                    // previous one, for up to WaitPreviewTaskMs.
                    prevTask.Wait(WaitPreviewTaskMs);
                }

                // A newer BuildReport call or a cancel during the wait ends this build here,
                // before any subclass work runs.
                reportBuildingContext.ThrowIfCancellationRequested();

                BuildReportInBackgroundThread(buildState.PluginReportState, reportBuildingContext);

                // A cancel that arrives during the build makes it end silently through the catch
                // below, not with an error.
                reportBuildingContext.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                // Процесс окончен
            }
            catch (ReportBuildingException reportBuildingException)
            {
                RaiseExeptionOccuredSync(reportBuildingException.LocalizedMessage);
            }
            catch (Exception exception)
            {
                // Unexpected errors are logged and replaced by a generic localized failure message
                // for subscribers.
                Logger.Error(exception, "BuildReportAction");
                var message = LocalizationManager.Instance.Translate("GUI.Report.MessageReportBuildFail");
                RaiseExeptionOccuredSync(message);
            }
        }

        private void RaiseExeptionOccuredSync(string obj)
        {
            // Called both from BuildReport and from the build task. Subscribers always receive the
            // message through GUIcommon.InvokeIfRequired.
            GUIcommon.InvokeIfRequired(() =>
            {
                var eh = ExeptionOccured;
                if (eh != null)
                {
                    eh.Invoke(obj);
                }
            });
        }

        /// <summary>
        /// Subclasses call this when their build finishes; nothing in this class raises
        /// SuccesCompleted itself.
        /// </summary>
        protected void RaiseSuccesCompletedSync()
        {
            GUIcommon.InvokeIfRequired(() =>
            {
                var eh = SuccesCompleted;
                if (eh != null)
                {
                    eh();
                }
            });
        }

        #endregion
    }
}
