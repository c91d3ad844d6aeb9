/*
 * Maps model types to factories that turn map object models into GmapUiItem instances and release
 * them, and provides a generic pool of reusable views keyed by Guid. ObjectsFactoryFlyweight
 * builds one factory for each of three model types at construction, all sharing the same adapter,
 * permission provider and event proxy. GetFactory then looks them up by exact Type. ViewCache
 * hands out the view bound to an id, reuses a released view, or creates a new one.
 */
using System;
using System.Collections.Generic;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.UIObjects;
using GMap.NET.WindowsPresentation;


namespace Gardalor.GUI.Gis.UIServices.Factory
{
    internal class ViewCache<T>
        where T: new()
    {

        /// <summary>
        /// Limits how many ids GetView records when it creates a new view; it also sizes the stack
        /// and dictionary up front.
        /// </summary>
        private const int CacheCapacity = 300;

        private readonly Stack<T> _freeViews = new Stack<T>(CacheCapacity);
        private readonly Dictionary<Guid, T> _viewCache = new Dictionary<Guid, T>(CacheCapacity); 
        /// <summary>
        /// Unknown ids are ignored, so releasing the same id twice is harmless. A released view
        /// goes to the free stack and can then be handed to any other id.
        /// </summary>
        public void ReleaseView(Guid id)
        {
            if (!_viewCache.ContainsKey(id))
            {
                return;
            }

            var view = _viewCache[id];
            _freeViews.Push(view);
            _viewCache.Remove(id);
        }

        /// <summary>
        /// Tries three sources in order: the view already bound to this id, a previously released
        /// view, and then a new instance.
        /// </summary>
        public T GetView(Guid id)
        {
            if (_viewCache.TryGetValue(id, out var view))
            {
                return view;
            }

            if (_freeViews.Count > 0)
            {
                view = _freeViews.Pop();
                _viewCache[id] = view;
                return view;
            }

            view = new T();
            // With 300 ids already bound and no free views, a 301st id gets a new T that is not
            // recorded. Calling GetView again with that id returns yet another instance, and
            // ReleaseView for it does nothing.
            if (_viewCache.Count < CacheCapacity)
            {
                _viewCache[id] = view;
            }
            return view;
        }
    }

    public abstract class ObjectsFactory
    {
        public abstract GmapUiItem Create(BaseObjectModel objectModel);

        public abstract void Release(BaseObjectModel objectModel);
    }

    public class ObjectsFactoryFlyweight
    {
        public ObjectsFactoryFlyweight(IGMapAdapter gMapAdapter, IContentPermissionsProvider contentPermissionsProvider, UiEventsProxy uiEventsProxy)
        {
            // Each missing dependency throws before any factory is registered.
            if (gMapAdapter == null) { throw new ArgumentNullException("gMapAdapter");}
            if (contentPermissionsProvider == null) { throw new ArgumentNullException("contentPermissionsProvider");}
            if (uiEventsProxy == null) { throw new ArgumentNullException("uiEventsProxy"); }
            
            _factories.Add(typeof (CameraObjectModel), new CameraFactory(gMapAdapter, contentPermissionsProvider, uiEventsProxy));
            _factories.Add(typeof(IoObjectModel), new IoFactory(gMapAdapter, contentPermissionsProvider, uiEventsProxy));
            _factories.Add(typeof(GroupObjectModel), new GroupFactory(gMapAdapter, uiEventsProxy, contentPermissionsProvider));
        }

        private readonly Dictionary<Type, ObjectsFactory> _factories = new Dictionary<Type, ObjectsFactory>(); 
        /// <summary>
        /// Returns null for unregistered types, including subclasses of registered ones, because
        /// the lookup matches the exact Type.
        /// </summary>
        public ObjectsFactory GetFactory(Type type)
        {
            return _factories.ContainsKey(type) ? _factories[type] : null;
        }
    }
}
