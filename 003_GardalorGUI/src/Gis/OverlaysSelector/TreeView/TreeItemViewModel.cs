using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Gardalor.Gis;
using GUISDK.Helpers;

namespace Gardalor.GUI.Gis.OverlaysSelector.TreeView
{
    public sealed class TreeItemViewModel : BaseViewModel
    {
        public TreeItemViewModel()
        {
            AddOverlayCommand = new RelayCommand(o => NeedAddOverlay?.Invoke(this, EventArgs.Empty));
            RemoveOverlayCommand = new RelayCommand(o => NeedRemoveOverlay?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler IsSelectedChanged;
        public event EventHandler NeedAddOverlay;
        public event EventHandler NeedRemoveOverlay;

        public Guid Id { get; set; }

        public Guid ParentId { get; set; }

        public GisOverlay ItemModel { get; set; }

        public ObservableCollection<TreeItemViewModel> ChildrenOverlays { get; } = new ObservableCollection<TreeItemViewModel>();

        public ICommand AddOverlayCommand { get; }

        public ICommand RemoveOverlayCommand { get; }

        public bool IsConfigurationActionsEnabled { get; set; }

        public string Name
        {
            get { return NotifyPropertyGet(() => Name); }
            set { NotifyPropertySet(() => Name, value); }
        }

        public bool IsExpanded
        {
            get { return NotifyPropertyGet(() => IsExpanded); }
            set { NotifyPropertySet(() => IsExpanded, value); }
        }

        public bool IsSelected
        {
            get { return NotifyPropertyGet(() => IsSelected); }
            set
            {
                if (IsSelected == value)
                    return;
                NotifyPropertySet(() => IsSelected, value);
                IsSelectedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
