using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.UIObjects;
using Gardalor.GUI.Gis.UIObjects.Camera;

namespace Gardalor.GUI.Gis.UIServices.Factory
{
    public sealed class CameraFactory : ObjectsFactory
    {
        private readonly IGMapAdapter _gMapAdapter;
        private readonly IContentPermissionsProvider _contentPermissionsProvider;
        private readonly UiEventsProxy _uiEventsProxy;
        private readonly ViewCache<CameraItemView> _viewCache = new ViewCache<CameraItemView>();

        public CameraFactory(IGMapAdapter gMapAdapter, IContentPermissionsProvider contentPermissionsProvider, UiEventsProxy uiEventsProxy)
        {
            _gMapAdapter = gMapAdapter ?? throw new ArgumentNullException(nameof(gMapAdapter));
            _contentPermissionsProvider = contentPermissionsProvider ?? throw new ArgumentNullException(nameof(contentPermissionsProvider));
            _uiEventsProxy = uiEventsProxy ?? throw new ArgumentNullException(nameof(uiEventsProxy));
        }

        public override GmapUiItem Create(BaseObjectModel objectModel)
        {
            var view = _viewCache.GetView(objectModel.GetOverlayItemGuid());
            if (view.Tag == null)
            {
                view.Tag = this;
                view.MouseLeftButtonDown += OnMouseLeftButtonDown;
                view.ContextMenu = CreateContextMenu(view);
            }

            view.DataContext = objectModel;
            return new GmapUiItem(view, objectModel, new Point(-12, -12));
        }

        public override void Release(BaseObjectModel objectModel)
        {
            _viewCache.ReleaseView(objectModel.GetOverlayItemGuid());
        }

        private ContextMenu CreateContextMenu(FrameworkElement view)
        {
            var menu = new ContextMenu();
            AddItem(menu, "Live video", () => _uiEventsProxy.OnShowVideo(view.DataContext as CameraObjectModel));
            AddItem(menu, "Open the map's cameras in a grid", () => _uiEventsProxy.OnOpenSelectedCamerasInGrid(true));
            if (_contentPermissionsProvider.IsConfigurationActionsEnabled)
            {
                AddItem(menu, "Add a sensor or relay", () => _uiEventsProxy.OnNeedCreateIo(view.DataContext as CameraObjectModel));
                AddItem(menu, "Delete", () => _uiEventsProxy.OnNeedDeleteObject(view.DataContext as BaseObjectModel));
            }
            return menu;
        }

        private static void AddItem(ContextMenu menu, string header, Action action)
        {
            var item = new MenuItem { Header = header };
            item.Click += (s, e) => action();
            menu.Items.Add(item);
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(((FrameworkElement)sender).DataContext is CameraObjectModel model))
                return;

            model.SetIsButtonClickedFlag(true);
            _uiEventsProxy.OnSelectionChanged(model);
            if (e.ClickCount == 2)
            {
                _uiEventsProxy.OnShowVideo(model);
            }
            e.Handled = true;
        }
    }
}
