using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.UIObjects;
using Gardalor.GUI.Gis.UIObjects.IoObject;

namespace Gardalor.GUI.Gis.UIServices.Factory
{
    public sealed class IoFactory : MarkerFactory<IoItemView>
    {
        public IoFactory(IGMapAdapter gMapAdapter, IContentPermissionsProvider contentPermissionsProvider, UiEventsProxy uiEventsProxy)
            : base(gMapAdapter, contentPermissionsProvider, uiEventsProxy)
        {
        }

        protected override ContextMenu CreateContextMenu(FrameworkElement view)
        {
            var menu = new ContextMenu();
            AddItem(menu, "Switch", () => UiEventsProxy.OnNeedChangeState(view.DataContext as IoObjectModel));
            if (ContentPermissionsProvider.IsConfigurationActionsEnabled)
            {
                AddItem(menu, "Edit", () => UiEventsProxy.OnNeedEditIo(view.DataContext as IoObjectModel));
                AddItem(menu, "Delete", () => UiEventsProxy.OnNeedDeleteObject(view.DataContext as BaseObjectModel));
            }
            return menu;
        }

        protected override void OnMouseLeftButtonDown(object model, MouseButtonEventArgs e)
        {
            if (!(model is IoObjectModel io))
                return;

            io.SetIsButtonClickedFlag(true);
            UiEventsProxy.OnSelectionChanged(io);
            e.Handled = true;
        }
    }
}
