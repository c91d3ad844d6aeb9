using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GUISDK.Helpers;

namespace Gardalor.GUI.LocalViews
{
    public class ViewsSelectorVm : BaseViewModel, IDisposable
    {
        private readonly SearchVm _searchVm;
        private BaseViewsSearcher _searcher;

        public ViewsSelectorVm(SearchVm searchVm)
        {
            _searchVm = searchVm;
            Items = new ObservableCollection<BaseViewVm>();
            OpenViewsEditorCommand = new RelayCommand(o => ViewsEditorOpening?.Invoke());
        }

        public event Action<BaseViewVm> LocalViewChanged;

        public event Action ViewsEditorOpening;

        public event Action ExpandStateOfViewsPanelChanged;

        public bool IsViewsPanelExpanded
        {
            get { return NotifyPropertyGet(() => IsViewsPanelExpanded); }
            set
            {
                NotifyPropertySet(() => IsViewsPanelExpanded, value);
                ExpandStateOfViewsPanelChanged?.Invoke();
            }
        }

        public ICommand OpenViewsEditorCommand { get; }

        public ObservableCollection<BaseViewVm> Items
        {
            get { return NotifyPropertyGet(() => Items); }
            private set { NotifyPropertySet(() => Items, value); }
        }

        public BaseViewVm SelectedView
        {
            get { return NotifyPropertyGet(() => SelectedView); }
            set
            {
                if (value == null || ReferenceEquals(value, SelectedView))
                    return;

                NotifyPropertySet(() => SelectedView, value);
                LocalViewChanged?.Invoke(value);
            }
        }

        public void Reinitialize(LocalViewsController localViewsController, Guid lastViewSwitcherId)
        {
            ReleaseSearcher();

            Items = localViewsController.ViewVms;
            if (_searchVm != null)
            {
                _searcher = new BaseViewsSearcher(Items, _searchVm);
                _searcher.SearchItemSelected += OnSearchItemSelected;
            }

            var selected = lastViewSwitcherId != Guid.Empty
                ? Items.FirstOrDefault(view => view.Id == lastViewSwitcherId)
                : null;
            NotifyPropertySet(() => SelectedView, selected ?? localViewsController.CurrentLocalViewVm);
        }

        public void Dispose()
        {
            ReleaseSearcher();
        }

        private void OnSearchItemSelected(BaseViewVm view)
        {
            SelectedView = view;
        }

        private void ReleaseSearcher()
        {
            if (_searcher == null)
                return;

            _searcher.SearchItemSelected -= OnSearchItemSelected;
            _searcher.Dispose();
            _searcher = null;
        }
    }
}
