/*
 * Models one node of a tri-state checkbox tree, with property values stored and change-notified
 * through the BaseViewModel helpers. Setting IsChecked from outside pushes a definite value down
 * to every descendant. It then asks the parent to recompute its state from all of that parent's
 * descendants, and the recomputation continues up to the root. The _disableSetIsChecked flag is
 * set around internal writes to IsChecked, so those writes do not start another round of
 * propagation. GetCheckedLeafs walks the subtree to collect checked non-header items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using GUISDK.Helpers;

namespace Gardalor.GUI {
    public class SimpleTreeItem : BaseViewModel {
        private bool _disableSetIsChecked;
        /// <summary>
        /// Used only for upward propagation; an item built without a parent never updates any
        /// ancestor.
        /// </summary>
        private readonly SimpleTreeItem _parent;

        public bool? IsChecked {
            get {
                return NotifyPropertyGet(() => IsChecked);
            }
            set {
                // Returning on an equal value means re-setting the same state neither notifies nor
                // propagates.
                if (IsChecked == value) {
                    return;
                }

                NotifyPropertySet(() => IsChecked, value);

                if (!_disableSetIsChecked) {
                    SetIsChecked(value, true, false, true);
                }
            }
        }

        public bool IsReadOnly {
            get {
                return NotifyPropertyGet(() => IsReadOnly);
            }
            private set {
                NotifyPropertySet(() => IsReadOnly, value);
            }
        }

        public bool IsExpanded {
            get {
                return NotifyPropertyGet(() => IsExpanded);
            }
            set {
                NotifyPropertySet(() => IsExpanded, value);
            }
        }

        public bool IsEnabled {
            get {
                return NotifyPropertyGet(() => IsEnabled);
            }
            set {
                NotifyPropertySet(() => IsEnabled, value);
            }
        }

        public ObservableCollection<SimpleTreeItem> Items {
            get {
                return NotifyPropertyGet(() => Items);
            }
            private set {
                NotifyPropertySet(() => Items, value);
            }
        }

        public bool IsHeader {
            get {
                return NotifyPropertyGet(() => IsHeader);
            }
            private set {
                NotifyPropertySet(() => IsHeader, value);
            }
        }

        public PathGeometry Icon {
            get {
                return NotifyPropertyGet(() => Icon);
            }
            private set {
                NotifyPropertySet(() => Icon, value);
            }
        }

        public SolidColorBrush FillColor {
            get {
                return NotifyPropertyGet(() => FillColor);
            }
            private set {
                NotifyPropertySet(() => FillColor, value);
            }
        }

        public string TextDescription {
            get {
                return NotifyPropertyGet(() => TextDescription);
            }
            private set {
                NotifyPropertySet(() => TextDescription, value);
            }
        }

        public SimpleTreeItem(bool isReadOnly, bool isEnabled, PathGeometry icon, string text, SimpleTreeItem parent,
            bool isHeader, SolidColorBrush fillColor = null) {
            IsHeader = isHeader;
            IsReadOnly = isReadOnly;
            IsEnabled = isEnabled;
            Icon = icon;
            TextDescription = text;
            _parent = parent;
            FillColor = fillColor;
            Items = new ObservableCollection<SimpleTreeItem>();
            // New items start expanded, with an empty Items collection.
            IsExpanded = true;
        }

        public SimpleTreeItem(bool isReadOnly, bool isEnabled, PathGeometry icon, string text, bool isHeader,
            SolidColorBrush fillColor = null)
            : this(isReadOnly, isEnabled, icon, text, null, isHeader, fillColor) { }

        /// <summary>
        /// value is the state to apply; updateChildren pushes it to descendants; needCurUpdate also
        /// writes it to this item; updateParent has the parent recompute. The setter passes (value,
        /// true, false, true) because it has already stored the value.
        /// </summary>
        private void SetIsChecked(bool? value, bool updateChildren, bool needCurUpdate, bool updateParent) {
            if (needCurUpdate) {
                if (IsEnabled) {
                    _disableSetIsChecked = true;
                    // A child whose parent is unchecked is forced to false; a disabled item keeps
                    // its own state but still passes the value on to its children.
                    if (_parent != null && _parent.IsChecked == false) {
                        IsChecked = false;
                    }
                    else {
                        IsChecked = value;
                    }
                    _disableSetIsChecked = false;
                }
            }

            // A null (indeterminate) value is never pushed down, since it gives the children no
            // single state to take.
            if (updateChildren && value.HasValue) {
                // Children get updateParent false, so the item being set is not re-verified from
                // below while its subtree is still changing; ToList iterates over a copy of Items.
                Items.ToList().ForEach(c => c.SetIsChecked(value, true, true, false));
            }

            if (updateParent) {
                _parent?.VerifyCheckedState();
            }
        }

        /// <summary>
        /// Breadth-first scan of all descendants, not only direct children. It returns their shared
        /// IsChecked if every one agrees, otherwise null, stopping at the first mismatch. With no
        /// descendants it returns null. E.g. a checked child with an unchecked grandchild gives
        /// null.
        /// </summary>
        private bool? GetState() {
            bool? beginState = null;
            int count = 0;

            Queue<SimpleTreeItem> queue = new Queue<SimpleTreeItem>();
            foreach (var item in Items) {
                queue.Enqueue(item);
            }

            while (queue.Count > 0) {
                SimpleTreeItem item = queue.Dequeue();
                bool? currentState = item.IsChecked;

                if (count == 0) {
                    beginState = currentState;
                    ++count;
                }
                else if (beginState != currentState) {
                    beginState = null;
                    break;
                }

                foreach (var child in item.Items) {
                    queue.Enqueue(child);
                }
            }

            return beginState;
        }

        /// <summary>
        /// Stores the computed state without the setter's propagation, then calls SetIsChecked with
        /// only updateParent, so the recomputation moves one level up and repeats until an item has
        /// no parent.
        /// </summary>
        private void VerifyCheckedState() {
            bool? state = GetState();

            _disableSetIsChecked = true;
            IsChecked = state;
            _disableSetIsChecked = false;

            SetIsChecked(state, false, false, true);
        }

        public List<SimpleTreeItem> GetCheckedLeafs() {
            List<SimpleTreeItem> re = new List<SimpleTreeItem>();
            UpdateCheckedLeafs(re);
            return re;
        }

        /// <summary>
        /// Depth-first and pre-order; every non-header item whose IsChecked is true is collected,
        /// whether or not it has children.
        /// </summary>
        private void UpdateCheckedLeafs(List<SimpleTreeItem> returnedValue) {
            if (!IsHeader) {
                if (IsChecked == true) {
                    returnedValue.Add(this);
                }
            }

            Items.ToList().ForEach(c => c.UpdateCheckedLeafs(returnedValue));
        }
    }
}
