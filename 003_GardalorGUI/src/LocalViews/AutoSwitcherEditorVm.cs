/*
 * Editor view model that shows one auto-switcher. Assigning CurrentViewVm copies the switcher's
 * interval and a new observable list of its local views, then selects the first of them. Selecting
 * a local view asks the interactor to show it unless it is already the current one. Dispose
 * empties the list and clears the selection without making that call.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GUISDK.Helpers;

namespace Gardalor.GUI.LocalViews
{
	internal class AutoSwitcherEditorVm : BaseViewModel, IDisposable
	{
		private readonly ILocalViewsInteractor _localViewsInteractor;

		public AutoSwitcherEditorVm(ILocalViewsInteractor localViewsInteractor)
		{
			_localViewsInteractor = localViewsInteractor;
			LocalViewVms = new ObservableCollection<LocalViewVm>();
		}

		public string BaseViewItemInfo
		{
			get { return Localization.Strings.Configurator.ProfilesEditor.AutoSwitcher; }
		}

		public int SwitchIntervalInSec
		{
			get { return NotifyPropertyGet(() => SwitchIntervalInSec); }
			set { NotifyPropertySet(() => SwitchIntervalInSec, value); }
		}

		public ObservableCollection<LocalViewVm> LocalViewVms
		{
			get { return NotifyPropertyGet(() => LocalViewVms); }
			set { NotifyPropertySet(() => LocalViewVms, value); }
		}

		public LocalViewVm SelectedLocalViewVmFromSwitcherView
		{
			get { return NotifyPropertyGet(() => SelectedLocalViewVmFromSwitcherView); }
			set
			{
				// Null is ignored, so the selection can't be cleared through this setter; Dispose
				// writes the backing value directly instead.
				if (value == null)
					return;

				NotifyPropertySet(() => SelectedLocalViewVmFromSwitcherView, value);

				if(Equals(_localViewsInteractor.CurrentLocalViewVm, value) == false)
					_localViewsInteractor.SetLocalViewFromAutoSwitchableView(SelectedLocalViewVmFromSwitcherView.Id);
			}
		}

		public AutoSwitchableViewVm CurrentViewVm
		{
			get { return NotifyPropertyGet(() => CurrentViewVm); }
			set
			{
				if (value == null)
					return;

				NotifyPropertySet(() => CurrentViewVm, value);
				SwitchIntervalInSec = CurrentViewVm.SwitchIntervalInSec;
				LocalViewVms = new ObservableCollection<LocalViewVm>(CurrentViewVm.LocalViewVms);
				// For a switcher with no views, FirstOrDefault yields null and the setter ignores
				// it, so the previous selection stays.
				SelectedLocalViewVmFromSwitcherView = LocalViewVms.FirstOrDefault();
			}
		}

		public void Dispose()
		{
			LocalViewVms?.Clear();
			NotifyPropertySet(() => SelectedLocalViewVmFromSwitcherView, (LocalViewVm)null);
		}
	}
}
