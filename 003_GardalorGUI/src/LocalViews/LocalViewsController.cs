using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Gardalor.GUI.LocalViews
{
    public class LocalViewsController
    {
        private LocalViewVm _currentLocalViewVm;

        public LocalViewsController(IEnumerable<BaseViewVm> viewVms, IEnumerable<Guid> pinnedViewIds, Guid currentViewId)
        {
            ViewVms = new ObservableCollection<BaseViewVm>(viewVms);

            var pinned = new HashSet<Guid>(pinnedViewIds ?? Enumerable.Empty<Guid>());
            foreach (var viewVm in ViewVms)
                viewVm.IsPinned = pinned.Contains(viewVm.Id);

            _currentLocalViewVm = LocalViewVms.FirstOrDefault(view => view.Id == currentViewId) ?? LocalViewVms.FirstOrDefault();
        }

        public event Action CurrentLocalViewChanged;

        public ObservableCollection<BaseViewVm> ViewVms { get; }

        public List<LocalViewVm> LocalViewVms => ViewVms.OfType<LocalViewVm>().ToList();

        public List<AutoSwitchableViewVm> AutoSwitchableViewVms => ViewVms.OfType<AutoSwitchableViewVm>().ToList();

        public LocalViewVm CurrentLocalViewVm
        {
            get { return _currentLocalViewVm; }
            set
            {
                if (_currentLocalViewVm == value)
                    return;

                _currentLocalViewVm = value;
                CurrentLocalViewChanged?.Invoke();
            }
        }

        public void AddCreatedViewUnderPinned(LocalViewVm localViewVm)
        {
            var index = 0;
            while (index < ViewVms.Count && ViewVms[index].IsPinned)
                index++;

            ViewVms.Insert(index, localViewVm);
        }
    }
}
