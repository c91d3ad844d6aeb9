/*
 * View model for one monitor entry: it holds the monitor's title, number and candidate views, and
 * tracks its starting view and selection. SelectingStatusChanged lets a parent react to selection
 * changes, and UpdateSelectedView re-points the starting view by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.GUI.LocalViews;
using Gardalor.GUI.Panels;
using GUISDK.Helpers;
using GUISDK.Interfaces;

namespace Gardalor.GUI
{
	internal class MonitorItemVm : BaseViewModel
	{
		public MonitorItemVm(string title, List<BaseViewVm> views, int monitorNumber)
		{
			Title = title;
			MonitorNumber = monitorNumber;
			Views = views;
			// Starts on the first view, or null when the list is empty.
			SelectedStartingView = views.FirstOrDefault();
			IsStartingViewMatchFound = true;
		}

		public event Action SelectingStatusChanged;
		public MonitorTypes MonitorType
		{
			get { return NotifyPropertyGet(() => MonitorType); }
			set { NotifyPropertySet(() => MonitorType, value); }
		}
		public bool IsSelected
		{
			get { return NotifyPropertyGet(() => IsSelected); }
			set
			{
				// Setting the same value twice raises SelectingStatusChanged only once.
				if(IsSelected==value)
					return;
				NotifyPropertySet(() => IsSelected, value);
				SelectingStatusChanged?.Invoke();
			}
		}
		public string Title { get; }
		public List<BaseViewVm> Views { get; }
		public BaseViewVm SelectedStartingView
		{
			get { return NotifyPropertyGet(() => SelectedStartingView); }
			set { NotifyPropertySet(() => SelectedStartingView, value); }
		}
		public bool IsStartingViewMatchFound
		{
			get { return NotifyPropertyGet(() => IsStartingViewMatchFound); }
			set { NotifyPropertySet(() => IsStartingViewMatchFound, value); }
		}
		public int MonitorNumber { get; }
		
		public void UpdateSelectedView(Guid selectedViewId)
		{
			// An id matching no view sets the starting view to null, and IsStartingViewMatchFound
			// is left unchanged.
			SelectedStartingView = Views.FirstOrDefault(view => view.Id == selectedViewId);
		}
	}
}
