/*
 * Acts as a stage that shows a checkbox tree built by an ITreeBuilder and hands the user's
 * selection back to it. ReBuildTree replaces the contents of TreeItems with the builder's output
 * and updates AnyItemsExist. SaveChanges gathers the checked non-header items under every root and
 * passes them to the builder.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GUISDK;
using GUISDK.Helpers;

namespace Gardalor.GUI {
    public class SimpleTreeVm : BaseViewModel, IStage {
        private ObservableRangeCollection<SimpleTreeItem> _treeItems;
        protected readonly ITreeBuilder _treeBuilder;

        public bool IsStageChecked {
            get {
                return NotifyPropertyGet(() => IsStageChecked);
            }
            set {
                NotifyPropertySet(() => IsStageChecked, value);
            }
        }

        public bool AnyItemsExist {
            get {
                return NotifyPropertyGet(() => AnyItemsExist);
            }
            protected set {
                NotifyPropertySet(() => AnyItemsExist, value);
            }
        }

        public string Name {
            get {
                return NotifyPropertyGet(() => Name);
            }
            private set {
                NotifyPropertySet(() => Name, value);
            }
        }

        /// <summary>
        /// Backed by a plain field, so PropertyChanged is raised only when a different collection
        /// is assigned; the constructor creates the collection, and ReBuildTree refills it in
        /// place.
        /// </summary>
        public ObservableRangeCollection<SimpleTreeItem> TreeItems {
            get {
                return _treeItems;
            }
            private set {
                if(_treeItems == value) {
                    return;
                }

                _treeItems = value;
                OnPropertyChanged("TreeItems");
            }
        }

        public SimpleTreeVm(ITreeBuilder treeBuilder, string name) {
            _treeBuilder = treeBuilder;

            Name = name;
            TreeItems = new ObservableRangeCollection<SimpleTreeItem>();
        }

        /// <summary>
        /// The list follows the order of the root items and, within each root, pre-order.
        /// </summary>
        public void SaveChanges() {
            var rightChannels = new List<SimpleTreeItem>();

            foreach (var item in TreeItems) {
                rightChannels.AddRange(item.GetCheckedLeafs());
            }

            _treeBuilder.SaveChanges(rightChannels);
        }

        public void Reinitialize() { }

        /// <summary>
        /// Clearing first means that a null or empty result from CreateTree leaves the tree empty
        /// and sets AnyItemsExist to false.
        /// </summary>
        public virtual void ReBuildTree() {
            TreeItems.Clear();
            List<SimpleTreeItem> sti = _treeBuilder.CreateTree();

            if(sti != null) {
                TreeItems.AddRange(sti);
            }

            AnyItemsExist = sti != null && sti.Any();
        }
    }
}
