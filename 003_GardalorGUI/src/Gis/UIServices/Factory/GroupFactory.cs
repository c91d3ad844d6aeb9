using System;
using System.Windows;
using System.Windows.Input;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.UIObjects;
using Gardalor.GUI.Gis.UIObjects.GroupObject;

namespace Gardalor.GUI.Gis.UIServices.Factory
{
    public sealed class GroupFactory : ObjectsFactory
    {
        private readonly IGMapAdapter _gMapAdapter;
        private readonly UiEventsProxy _uiEventsProxy;
        private readonly IContentPermissionsProvider _contentPermissionsProvider;
        private readonly ViewCache<GroupItemView> _viewCache = new ViewCache<GroupItemView>();

        public GroupFactory(IGMapAdapter gMapAdapter, UiEventsProxy uiEventsProxy, IContentPermissionsProvider contentPermissionsProvider)
        {
            _gMapAdapter = gMapAdapter ?? throw new ArgumentNullException(nameof(gMapAdapter));
            _uiEventsProxy = uiEventsProxy ?? throw new ArgumentNullException(nameof(uiEventsProxy));
            _contentPermissionsProvider = contentPermissionsProvider ?? throw new ArgumentNullException(nameof(contentPermissionsProvider));
        }

        public override GmapUiItem Create(BaseObjectModel objectModel)
        {
            var view = _viewCache.GetView(objectModel.GetOverlayItemGuid());
            if (view.Tag == null)
            {
                view.Tag = this;
                view.MouseLeftButtonDown += OnMouseLeftButtonDown;
            }

            view.DataContext = objectModel;
            return new GmapUiItem(view, objectModel, new Point(-12, -12));
        }

        public override void Release(BaseObjectModel objectModel)
        {
            _viewCache.ReleaseView(objectModel.GetOverlayItemGuid());
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2 && ((FrameworkElement)sender).DataContext is GroupObjectModel model)
            {
                _uiEventsProxy.OnDoubleClicked(model);
                e.Handled = true;
            }
        }
    }
}
