/*
 * Builds the view model for an auto-switcher from its configuration. It copies the switcher's
 * name, id and interval, then gathers the matching local view models in the order the switcher
 * lists its maps.
 */
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;

namespace Gardalor.GUI.LocalViews
{
	public class AutoSwitchableViewVm : BaseViewVm
	{
		public AutoSwitchableViewVm(SecMapsSwitcher secMapSwitcher, IReadOnlyCollection<LocalViewVm> localViewVms)
		{
			Name = secMapSwitcher.Name;
			Id = secMapSwitcher.Id;
			SwitchIntervalInSec = secMapSwitcher.Interval;
			LocalViewVms = new List<LocalViewVm>();

			foreach (var map in secMapSwitcher.Maps)
			{
				// A map id with no matching local view is skipped, so the list can be shorter than
				// the switcher's map list.
				var view = localViewVms.FirstOrDefault(localView => localView.Id == map.Id);

				if (view != null)
					LocalViewVms.Add(view);
			}
		}

		public int SwitchIntervalInSec
		{
			get { return NotifyPropertyGet(() => SwitchIntervalInSec); }
			private set { NotifyPropertySet(() => SwitchIntervalInSec, value); }
		}

		public List<LocalViewVm> LocalViewVms
		{
			get { return NotifyPropertyGet(() => LocalViewVms); }
			private set { NotifyPropertySet(() => LocalViewVms, value); }
		}
	}
}
