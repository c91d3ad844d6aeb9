using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.Controllers;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.OverlaysProvider;
using Gardalor.GUI.Gis.OverlaysSelector.TreeView;
using Gardalor.GUI.GIS.OverlaysSelector.TreeView;

namespace Gardalor.GUI.Gis.OverlaysSelector
{
    /// <summary>
    /// Дерево слоев карты: выбранный слой показывается на карте.
    /// </summary>
    public sealed class OverlaysSelectorViewModel : IDisposable
    {
        private readonly GisOverlaysProvider _overlaysProvider;
        private readonly OverlaysController _overlaysController;
        private readonly System.Windows.Controls.TreeView _treeView;
        private readonly TreeSelectorViewModel _treeSelector;

        public OverlaysSelectorViewModel(GisOverlaysProvider overlaysProvider, OverlaysController overlaysController,
            IGMapAdapter gmapAdapter, IContentPermissionsProvider contentPermissionsProvider, System.Windows.Controls.TreeView treeView)
        {
            _overlaysProvider = overlaysProvider ?? throw new ArgumentNullException(nameof(overlaysProvider));
            _overlaysController = overlaysController ?? throw new ArgumentNullException(nameof(overlaysController));
            _treeView = treeView ?? throw new ArgumentNullException(nameof(treeView));
            _treeSelector = new TreeSelectorViewModel(overlaysProvider.GisOverlays, contentPermissionsProvider);
            _treeSelector.SelectedOverlayIdChanged += OnSelectedOverlayIdChanged;
            _treeView.SelectedItemChanged += OnTreeViewSelectedItemChanged;
            if (overlaysProvider.GisPlanModel.ObjectsModels.Any())
                _overlaysController.ShowCurrentOverlay();
        }

        public ObservableCollection<TreeItemViewModel> Overlays => _treeSelector.Overlays;

        public void Dispose()
        {
            _treeSelector.SelectedOverlayIdChanged -= OnSelectedOverlayIdChanged;
            _treeView.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
        }

        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is TreeItemViewModel item)
            {
                _treeSelector.SelectedOverlayId = item.Id;
                _overlaysController.ShowCurrentOverlay();
            }
        }

        private void OnSelectedOverlayIdChanged(object sender, EventArgs e)
        {
            _overlaysProvider.SelectOverlay(_treeSelector.SelectedOverlayId);
        }
    }
}
