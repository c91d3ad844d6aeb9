/*
 * Delays an action on the WPF dispatcher. Each PlanOperation call replaces the pending action and
 * restarts the countdown. The action that was planned last runs once, after a full interval with
 * no new call. StopPlannedOperation cancels it.
 */
using System;
using System.Windows.Threading;

namespace Gardalor.GUI
{
	internal class ArchiveGridDelayOperation
	{
		private readonly DispatcherTimer _actionWithDelayIfNeedTimer = new DispatcherTimer();

		public ArchiveGridDelayOperation(int delayBeforeOperationMs = 1500)
		{
			this._actionWithDelayIfNeedTimer.Tick += this.ActionWithDelayIfNeedTimer_Tick;
			this._actionWithDelayIfNeedTimer.Interval = TimeSpan.FromMilliseconds((double)delayBeforeOperationMs);
			this._actionWithDelayIfNeedTimer.IsEnabled = false;
		}

		public void PlanOperation(Action action)
		{
			this._actionWithDelayIfNeedTimer.Tag = action;
			// Stop before Start resets the countdown. With the default 1500 ms, calls at 0 and
			// 1000 ms run only the second action, at about 2500 ms.
			this._actionWithDelayIfNeedTimer.Stop();
			this._actionWithDelayIfNeedTimer.Start();
		}

		public void StopPlannedOperation()
		{
			this._actionWithDelayIfNeedTimer.Stop();
		}

		private void ActionWithDelayIfNeedTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				DispatcherTimer dispatcherTimer;
				if ((dispatcherTimer = (sender as DispatcherTimer)) != null)
				{
					// Stopping first makes each planned run fire only once, and exceptions from
					// the action are logged here instead of reaching the dispatcher.
					dispatcherTimer.Stop();
					Action action;
					if ((action = (dispatcherTimer.Tag as Action)) != null)
					{
						action();
					}
				}
			}
			catch (Exception exc)
			{
				Logger.Error(exc, "");
			}
		}
	}
}
