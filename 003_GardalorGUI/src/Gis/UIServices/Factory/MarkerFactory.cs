using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.UIObjects;

namespace Gardalor.GUI.Gis.UIServices.Factory
{
    public abstract class MarkerFactory<TView> : ObjectsFactory
        where TView : FrameworkElement, new()
    {
        private readonly ViewCache<TView> _viewCache = new ViewCache<TView>();

        protected MarkerFactory(IGMapAdapter gMapAdapter, IContentPermissionsProvider contentPermissionsProvider, UiEventsProxy uiEventsProxy)
        {
            if (gMapAdapter == null)
                throw new ArgumentNullException(nameof(gMapAdapter));
            ContentPermissionsProvider = contentPermissionsProvider ?? throw new ArgumentNullException(nameof(contentPermissionsProvider));
            UiEventsProxy = uiEventsProxy ?? throw new ArgumentNullException(nameof(uiEventsProxy));
        }

        protected IContentPermissionsProvider ContentPermissionsProvider { get; }

        protected UiEventsProxy UiEventsProxy { get; }

        public override GmapUiItem Create(BaseObjectModel objectModel)
        {
            var view = _viewCache.GetView(objectModel.GetOverlayItemGuid());
            if (view.Tag == null)
            {
                view.Tag = this;
                view.MouseLeftButtonDown += (sender, e) => OnMouseLeftButtonDown(((FrameworkElement)sender).DataContext, e);
                view.ContextMenu = CreateContextMenu(view);
            }

            view.DataContext = objectModel;
            return new GmapUiItem(view, objectModel, new Point(-12, -12));
        }

        public override void Release(BaseObjectModel objectModel)
        {
            _viewCache.ReleaseView(objectModel.GetOverlayItemGuid());
        }

        protected virtual ContextMenu CreateContextMenu(FrameworkElement view)
        {
            return null;
        }

        protected abstract void OnMouseLeftButtonDown(object model, MouseButtonEventArgs e);

        protected static void AddItem(ContextMenu menu, string header, Action action)
        {
            var item = new MenuItem { Header = header };
            item.Click += (s, e) => action();
            menu.Items.Add(item);
        }
    }
}
