using System.Windows.Input;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.UIObjects;
using Gardalor.GUI.Gis.UIObjects.GroupObject;

namespace Gardalor.GUI.Gis.UIServices.Factory
{
    public sealed class GroupFactory : MarkerFactory<GroupItemView>
    {
        public GroupFactory(IGMapAdapter gMapAdapter, UiEventsProxy uiEventsProxy, IContentPermissionsProvider contentPermissionsProvider)
            : base(gMapAdapter, contentPermissionsProvider, uiEventsProxy)
        {
        }

        protected override void OnMouseLeftButtonDown(object model, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2 && model is GroupObjectModel group)
            {
                UiEventsProxy.OnDoubleClicked(group);
                e.Handled = true;
            }
        }
    }
}
