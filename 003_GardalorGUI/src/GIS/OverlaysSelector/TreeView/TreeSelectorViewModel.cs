/*
 * Keeps the overlay tree for a tree selector. It builds TreeItemViewModel nodes from nested
 * GisOverlay models, tracks one selected node by id, and passes on each node's add and remove
 * requests as NeedAddOverlay and NeedDeleteOverlay, with the node's GisOverlay. Selection flows
 * both ways: a node whose IsSelected turns true sets SelectedOverlayId, and that setter clears the
 * previous node and raises SelectedOverlayIdChanged. Guid.Empty serves both as the parent id of
 * root nodes and as the value for no selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Gardalor.Gis;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.OverlaysSelector.TreeView;

namespace Gardalor.GUI.GIS.OverlaysSelector.TreeView
{
    internal sealed class TreeSelectorViewModel
    {
        public event EventHandler SelectedOverlayIdChanged;
        public event EventHandler<GisOverlay> NeedAddOverlay;
        public event EventHandler<GisOverlay> NeedDeleteOverlay;

        private TreeItemViewModel _selectedOverlayModel;
        private Guid _selectedOverlayId;

        public Guid NotSelectedId { get; } = Guid.Empty;

        public ObservableCollection<TreeItemViewModel> Overlays { get; set; }

        public Guid SelectedOverlayId
        {
            get { return _selectedOverlayId; }
            set
            {
                // The id is stored before the lookup. An id with no matching node is still
                // remembered, but it leaves the old node highlighted and raises no event, and
                // setting that id again returns at this check.
                if (value == _selectedOverlayId)
                    return;
                _selectedOverlayId = value;
                var planViewModel = Find(_selectedOverlayId);
                if (planViewModel == null)
                    return;

                ClearCurrentSelection();
                planViewModel.IsSelected = true;
                _selectedOverlayModel = planViewModel;

                OnSelectedOverlayIdChanged();
            }
        }

        public bool IsConfigurationActionsEnabled { get; set; }

        /// <summary>
        /// Both arguments are required. The permission flag is read once here, and each node copies
        /// IsConfigurationActionsEnabled when it is created, so later changes reach only nodes
        /// created afterwards.
        /// </summary>
        public TreeSelectorViewModel(IReadOnlyCollection<GisOverlay> overlays, IContentPermissionsProvider contentPermissionsProvider)
        {
            if (overlays == null)
                throw new ArgumentNullException(nameof(overlays));
            if (contentPermissionsProvider == null) throw new ArgumentNullException(nameof(contentPermissionsProvider));

            IsConfigurationActionsEnabled = contentPermissionsProvider.IsConfigurationActionsEnabled;

            Overlays = new ObservableCollection<TreeItemViewModel>();
            if (!overlays.Any())
                return;

            FillChildren(overlays);
        }

        public void AddOverlay(GisOverlay basePlanModel, Guid overalyId)
        {
            var planItemViewModel = CreateTreeViewItemModel(basePlanModel, overalyId);
            // The parent is looked up in the whole tree. If overalyId is neither NotSelectedId nor
            // the id of an existing node, parent is null and the Add below throws
            // NullReferenceException.
            var parent = Find(Overlays, overalyId);
            if (overalyId != NotSelectedId)
                parent.ChildrenOverlays.Add(planItemViewModel);
            else
                Overlays.Add(planItemViewModel);
            // Selecting the new node through the setter clears the previously selected node and
            // raises SelectedOverlayIdChanged.
            SelectedOverlayId = planItemViewModel.Id;
        }

        /// <summary>
        /// Unlike nodes built by FillChildren, a new node starts selected. Its IsSelectedChanged
        /// handler is attached only after the initializer has run, so that initial value does not
        /// reach SelectionChanged.
        /// </summary>
        private TreeItemViewModel CreateTreeViewItemModel(GisOverlay gisOverlayModel, Guid overlayId)
        {
            var item = new TreeItemViewModel
            {
                Id = gisOverlayModel.Id,
                ParentId = overlayId,
                Name = gisOverlayModel.Name,
                ItemModel = gisOverlayModel,
                IsExpanded = true,
                IsSelected = true,
                IsConfigurationActionsEnabled = IsConfigurationActionsEnabled
            };
            item.IsSelectedChanged += SelectionChanged;
            item.NeedAddOverlay += OnNeedAddOverlay;
            item.NeedRemoveOverlay += OnNeedRemoveOverlay;
            return item;
        }

        public TreeItemViewModel Find(Guid overlayId)
        {
            return Find(Overlays, overlayId);
        }

        /// <summary>
        /// Searches depth-first. A match at this level wins; otherwise each child's subtree is
        /// searched in order and the first hit is returned. It returns null when nothing matches,
        /// including for an empty collection.
        /// </summary>
        public TreeItemViewModel Find(ObservableCollection<TreeItemViewModel> overlays, Guid overlayId)
        {
            foreach (var plan in overlays.Where(plan => plan.Id == overlayId))
            {
                return plan;
            }

            return overlays.Select(child => Find(child.ChildrenOverlays, overlayId))
                .FirstOrDefault(result => result != null);
        }

        public void Remove(Guid overlayId)
        {
            Remove(Overlays, overlayId);
            // Removing a node also removes its subtree, so the selected node may have gone along
            // with an ancestor. In that case the fields are reset directly, bypassing the setter,
            // and the change event is raised once.
            if (_selectedOverlayId != NotSelectedId && Find(_selectedOverlayId) == null)
            {
                _selectedOverlayModel = null;
                _selectedOverlayId = NotSelectedId;
                OnSelectedOverlayIdChanged();
            }
            if (!Overlays.Any())
                SelectedOverlayId = Guid.Empty;
        }

        /// <summary>
        /// Removes only the first match at this level and stops. Only when this level has no match
        /// does it recurse into every child collection.
        /// </summary>
        public void Remove(ObservableCollection<TreeItemViewModel> overalys, Guid planId)
        {
            for (var i = 0; i < overalys.Count; i++)
            {
                if (overalys[i].Id != planId) continue;
                overalys.RemoveAt(i);
                return;
            }

            foreach (var treeItemViewModel in overalys)
            {
                Remove(treeItemViewModel.ChildrenOverlays, planId);
            }
        }

        /// <summary>
        /// Recurses through GisOverlay.Overlays so that the node tree mirrors the model tree. Root
        /// nodes get NotSelectedId as ParentId, and no node starts selected.
        /// </summary>
        private void FillChildren(IEnumerable<GisOverlay> overlaysModels, TreeItemViewModel parentItem = null)
        {
            foreach (var gisOverlayModel in overlaysModels)
            {
                var overlayTreeItemViewModel = new TreeItemViewModel
                {
                    Id = gisOverlayModel.Id,
                    ParentId = parentItem?.Id ?? NotSelectedId,
                    Name = gisOverlayModel.Name,
                    ItemModel = gisOverlayModel,
                    IsExpanded = true,
                    IsConfigurationActionsEnabled = IsConfigurationActionsEnabled
                };
                overlayTreeItemViewModel.IsSelectedChanged += SelectionChanged;
                overlayTreeItemViewModel.NeedAddOverlay += OnNeedAddOverlay;
                overlayTreeItemViewModel.NeedRemoveOverlay += OnNeedRemoveOverlay;

                if (parentItem != null)
                {
                    parentItem.ChildrenOverlays.Add(overlayTreeItemViewModel);
                    FillChildren(gisOverlayModel.Overlays, overlayTreeItemViewModel);
                }
                else
                {
                    Overlays.Add(overlayTreeItemViewModel);
                    FillChildren(gisOverlayModel.Overlays, overlayTreeItemViewModel);
                }
            }
        }

        /// <summary>
        /// Only a node becoming selected matters here. Deselection is ignored, including the one
        /// that ClearCurrentSelection causes on the previous node.
        /// </summary>
        private void SelectionChanged(object sender, EventArgs e)
        {
            var overlayModelView = (TreeItemViewModel)sender;
            if (overlayModelView.IsSelected)
            {
                SelectedOverlayId = overlayModelView.Id;
            }
        }

        public void ClearCurrentSelection()
        {
            if (_selectedOverlayModel != null)
                _selectedOverlayModel.IsSelected = false;
        }

        private void OnNeedRemoveOverlay(object sender, EventArgs eventArgs)
        {
            var senderTreeViewModel = (TreeItemViewModel) sender;
            OnNeedRemoveOverlay(senderTreeViewModel.ItemModel);
        }

        private void OnNeedAddOverlay(object sender, EventArgs eventArgs)
        {
            var senderTreeViewModel = (TreeItemViewModel) sender;
            OnNeedAddOverlay(senderTreeViewModel.ItemModel);
        }

        private void OnSelectedOverlayIdChanged()
        {
            SelectedOverlayIdChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnNeedAddOverlay(GisOverlay e)
        {
            NeedAddOverlay?.Invoke(this, e);
        }

        private void OnNeedRemoveOverlay(GisOverlay e)
        {
            NeedDeleteOverlay?.Invoke(this, e);
        }
    }
}
