using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.UIObjects;
using Gardalor.GUI.Gis.UIObjects.Camera;

namespace Gardalor.GUI.Gis.UIServices.Factory
{
    public sealed class CameraFactory : MarkerFactory<CameraItemView>
    {
        public CameraFactory(IGMapAdapter gMapAdapter, IContentPermissionsProvider contentPermissionsProvider, UiEventsProxy uiEventsProxy)
            : base(gMapAdapter, contentPermissionsProvider, uiEventsProxy)
        {
        }

        protected override ContextMenu CreateContextMenu(FrameworkElement view)
        {
            var menu = new ContextMenu();
            AddItem(menu, "Live video", () => UiEventsProxy.OnShowVideo(view.DataContext as CameraObjectModel));
            AddItem(menu, "Open the map's cameras in a grid", () => UiEventsProxy.OnOpenSelectedCamerasInGrid(true));
            if (ContentPermissionsProvider.IsConfigurationActionsEnabled)
            {
                AddItem(menu, "Add a sensor or relay", () => UiEventsProxy.OnNeedCreateIo(view.DataContext as CameraObjectModel));
                AddItem(menu, "Delete", () => UiEventsProxy.OnNeedDeleteObject(view.DataContext as BaseObjectModel));
            }
            return menu;
        }

        protected override void OnMouseLeftButtonDown(object model, MouseButtonEventArgs e)
        {
            if (!(model is CameraObjectModel camera))
                return;

            camera.SetIsButtonClickedFlag(true);
            UiEventsProxy.OnSelectionChanged(camera);
            if (e.ClickCount == 2)
            {
                UiEventsProxy.OnShowVideo(camera);
            }
            e.Handled = true;
        }
    }
}
