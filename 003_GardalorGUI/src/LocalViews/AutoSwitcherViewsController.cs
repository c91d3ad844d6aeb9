/*
 * Drives the automatic cycling of local views. SetAutoSwitchableView finds a switcher among the
 * monitoring views, stores its id as the interactor's last switcher id, shows the switcher's first
 * view and starts a dispatcher timer. Each timer tick advances a wrapping index through that
 * switcher's views. A tick does nothing unless the grid is in real mode and the stored id still
 * resolves in the current views controller. StopAutoSwitchableView stops the timer and clears the
 * id, while SetNextLocalView and SetLocalViewByOrder step through plain local views.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Gardalor.Config;
using GUISDK;

namespace Gardalor.GUI.LocalViews
{
	public class AutoSwitcherViewsController
	{
		private readonly ILocalViewsInteractor _localViewsInteractor;
		private readonly DispatcherTimer _timer;

		/// <summary>
		/// Position of the view SetNextLocalView shows next; it wraps back to 0 after the last
		/// view.
		/// </summary>
		private int _localViewsCounter;
		/// <summary>
		/// Index, within the current switcher's views, of the view the timer path last showed; -1
		/// means none has been shown.
		/// </summary>
		private int _localViewIndex = -1;
		
		private readonly IGridModesController _gridModesController;

		public AutoSwitcherViewsController(ILocalViewsInteractor localViewsInteractor, IGridModesController gridModesController)
		{
			_localViewsInteractor = localViewsInteractor;
			_gridModesController = gridModesController;

			if (Application.Current.Dispatcher != null)
			{
				// This DispatcherTimer constructor starts the timer at once, so it is stopped
				// right away. SetAutoSwitchableView replaces the 1 ms interval with the switcher's
				// own interval before starting it again.
				_timer = new DispatcherTimer(TimeSpan.FromMilliseconds(1), SDKCommon.DefaultPluginDispatcherPriority, OnSetNextLocalViewFromSwitchableView, Application.Current.Dispatcher);
				_timer.Stop();
			}


			var monitoringSwitchers = _localViewsInteractor.CurrentViewsController.AutoSwitchableViewVms;
			var lastViewsSwitcherId = _localViewsInteractor.LastViewsSwitcherId;

			// A remembered switcher id that matches no switcher in the current views controller is
			// cleared. CurrentSwitchableViewVm then returns null and timer ticks do nothing.
			if (lastViewsSwitcherId == Guid.Empty || monitoringSwitchers.Any(view => view.Id == lastViewsSwitcherId) == false)
				_localViewsInteractor.LastViewsSwitcherId = Guid.Empty;
		}

		public AutoSwitchableViewVm CurrentSwitchableViewVm
		{
			// The switcher is looked up again on each access, so the result follows changes to the
			// stored id and to the switcher list.
			get { return _localViewsInteractor.CurrentViewsController.AutoSwitchableViewVms.FirstOrDefault(view => view.Id == _localViewsInteractor.LastViewsSwitcherId); }
		}

		#region Public methods

		public void Dispose()
		{
			_timer.Stop();
		}
		
		public void StopAutoSwitchableView()
		{
			_timer.Stop();

			_localViewsInteractor.LastViewsSwitcherId = Guid.Empty;
		}

		public void SetLocalViewByOrder(int orderNum)
		{
			var localViews = _localViewsInteractor.CurrentViewsController.LocalViewVms;
			int viewsCount = localViews.Count;
			// Out-of-range numbers are ignored, and so is every number when there are no views.
			if (orderNum < 0 || orderNum >= viewsCount) 
				return;

			_localViewsInteractor.CurrentViewsController.CurrentLocalViewVm = localViews[orderNum];
		}

		public void SetNextLocalView()
		{
			var localViews = _localViewsInteractor.CurrentViewsController.LocalViewVms;
			var count = localViews.Count;
			// Reads the view at the counter, then advances it; with 3 views the counter goes 0, 1,
			// 2 and back to 0.
			var nextlocalViewId = localViews[_localViewsCounter++].Id;

			if (_localViewsCounter == count)
				_localViewsCounter = 0;

			// Clearing the stored id makes any later timer tick return early, because
			// CurrentSwitchableViewVm becomes null.
			_localViewsInteractor.LastViewsSwitcherId = Guid.Empty;
			_localViewsInteractor.SetView(nextlocalViewId);

		}

		#endregion

		#region Private methods

		private void OnSetNextLocalViewFromSwitchableView(object sender, EventArgs args)
		{
			try
			{
				if (_gridModesController.CurrentGridMode != GridModes.RealMode)
					return;

				if (CurrentSwitchableViewVm == null)
					return;

				// Wraps around: with 3 views the index goes 0, 1, 2, 0.
				_localViewIndex++;

				if (_localViewIndex == CurrentSwitchableViewVm.LocalViewVms.Count)
					_localViewIndex = 0;

				var localViewId = CurrentSwitchableViewVm.LocalViewVms[_localViewIndex].Id;

				_localViewsInteractor.SetLocalViewFromAutoSwitchableView(localViewId);
			}
			catch (Exception ex)
			{
				// The error is logged and swallowed, so a failing tick does not throw out of the
				// dispatcher callback.
				Gardalor.Logger.ErrorException("Exception while setting next LocalView from SwitchableView", ex);
			}
		}

		public void SetAutoSwitchableView(Guid autoSwitchableViewVmId)
		{
			if (autoSwitchableViewVmId == Guid.Empty)
				return;

			Gardalor.SDKCommon.Profiler("SelectAutoSwitchProfiler");

			// The previous switcher's cycling stops here, even if one of the checks below returns
			// early.
			_timer.Stop();
			_localViewIndex = -1;


			var autoSwitchableViewVm = _localViewsInteractor.MonitoringViewsController.AutoSwitchableViewVms.FirstOrDefault(view => view.Id == autoSwitchableViewVmId);

			if (autoSwitchableViewVm == null)
				return;

			if (autoSwitchableViewVm.LocalViewVms.Count == 0)
			{
				Gardalor.Logger.Info("A motorway with zero species in it is selected.");
				return;
			}
			_localViewsInteractor.LastViewsSwitcherId = autoSwitchableViewVm.Id;
			UpdateLocalViewsInSwitchableView(autoSwitchableViewVm.Id);

			// An interval below 1 second, such as 0 or a negative value, is raised to 1 second.
			var viewInterval = autoSwitchableViewVm.SwitchIntervalInSec >= 1 ? autoSwitchableViewVm.SwitchIntervalInSec : 1;
			_timer.Interval = TimeSpan.FromSeconds(viewInterval);

			// The first view is shown right away, so the first tick moves on to index 1.
			_localViewIndex = 0;

			var localViewId = autoSwitchableViewVm.LocalViewVms[_localViewIndex].Id;

			UpdateLocalViewsInSwitchableView(localViewId);			
			_localViewsInteractor.SetLocalViewFromAutoSwitchableView(localViewId);

			_timer.Start();
		}
		
		private void UpdateLocalViewsInSwitchableView(Guid switchableViewId)
		{
			var switchableView = _localViewsInteractor.CurrentViewsController.AutoSwitchableViewVms.FirstOrDefault(view => view.Id == switchableViewId);

			if (switchableView == null)
				return;

			foreach (var localView in switchableView.LocalViewVms)
			{
				var viewVm = _localViewsInteractor.CurrentViewsController.LocalViewVms.FirstOrDefault(view => view.Id == localView.Id);

				if (viewVm == null)
					continue;

				foreach (var cell in viewVm.ViewCellConfigs)
				{
					// Every cell of each view the switcher lists is put into realtime mode.
					cell.CellConfig.Mode = GridCellMode.Realtime;
				}
			}
		}

		#endregion
	}
}
