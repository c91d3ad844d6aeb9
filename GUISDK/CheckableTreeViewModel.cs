using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace GUISDK
{
    public class CheckableTreeViewModel : TreeViewModel
    {
        private bool? _isChecked = false;

        public CheckableTreeViewModel Parent { get; private set; }

        public ObservableCollection<CheckableTreeViewModel> Children { get; } = new ObservableCollection<CheckableTreeViewModel>();

        public bool IsCheckable { get; set; } = true;

        public string Header
        {
            get { return NotifyPropertyGet(() => Header); }
            set { NotifyPropertySet(() => Header, value); }
        }

        public bool IsExpanded
        {
            get { return NotifyPropertyGet(() => IsExpanded); }
            set { NotifyPropertySet(() => IsExpanded, value); }
        }

        public bool IsSelected
        {
            get { return NotifyPropertyGet(() => IsSelected); }
            set { NotifyPropertySet(() => IsSelected, value); }
        }

        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                SetIsChecked(value, true, true);
                OnCheckedStateChanged(this);
            }
        }

        public event Action<CheckableTreeViewModel> CheckedStateChanged;

        public void AddChild(CheckableTreeViewModel child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        public void SetAllIsChecked(bool isChecked)
        {
            SetIsChecked(isChecked, true, true);
        }

        public void SetCheckedNodesStatesByPredicate(Func<CheckableTreeViewModel, bool> predicate)
        {
            if (Children.Count == 0)
            {
                SetIsChecked(predicate(this), false, true);
                return;
            }

            foreach (var child in Children)
            {
                child.SetCheckedNodesStatesByPredicate(predicate);
            }
        }

        protected void OnCheckedStateChanged(CheckableTreeViewModel node)
        {
            CheckedStateChanged?.Invoke(node);
            Parent?.OnCheckedStateChanged(node);
        }

        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == _isChecked)
            {
                return;
            }

            _isChecked = value;
            if (updateChildren && value.HasValue)
            {
                foreach (var child in Children)
                {
                    child.SetIsChecked(value, true, false);
                }
            }

            if (updateParent)
            {
                Parent?.VerifyCheckState();
            }

            OnPropertyChanged(nameof(IsChecked));
        }

        private void VerifyCheckState()
        {
            bool? state = null;
            if (Children.Count > 0)
            {
                state = Children[0].IsChecked;
                if (Children.Skip(1).Any(child => child.IsChecked != state))
                {
                    state = null;
                }
            }

            SetIsChecked(state, false, true);
        }
    }
}
