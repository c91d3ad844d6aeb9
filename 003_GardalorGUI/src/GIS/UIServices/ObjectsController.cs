/*
 * Decides which GIS objects from GisPart appear as markers on the map, and keeps markers, factory
 * instances and selection in step with the object list. Display refreshes lazily: DoDisplayObjects
 * compares the current zoom and centre with the last requested ones, cancels any running search
 * and starts DisplayController's asynchronous search. That search's result removes stale markers
 * and creates new ones through the type-keyed ObjectsFactoryFlyweight. CreateAllAvaiableObjects
 * rebuilds from scratch: it clears the map, converts the config, subscribes devices to events and
 * shows the first set.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.GUI.Gis.Display;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.StateManager;
using Gardalor.GUI.Gis.UIServices.Factory;
using Gardalor.GUI.Gis.UIServices.Finder;
using Gardalor.GUI.GIS.Display;
using GUISDK.Controls;
using System.Linq;
using Gardalor;
using Gardalor.Gis;

namespace Gardalor.GUI.GIS.UIServices
{
    public sealed class ObjectsController : IDisposable
    {
        private readonly IMcLogger _gisLogger;
        private readonly IGMapAdapter _gMapAdapter;
        private readonly GisPart _objectsProvider;
        private readonly SelectorController _selectorController;
        private readonly ObjectsFinder _objectsFinder;
        private readonly ObjectsFactoryFlyweight _objectsFactoryFlyweight;
        private readonly DisplayController _displayController;
        private readonly EventsManager _eventsManager;
        private int _lastZoom;
        private WorldPoint _lastDisplayWorldPosition;
        /// <summary>
        /// Shared by display searches. DoDisplayObjects replaces it after cancelling, so a
        /// cancelled search cannot update the map.
        /// </summary>
        private CancellationTokenSource _findingTokenSource = new CancellationTokenSource();

        public ObjectsController(IGMapAdapter gMapAdapter, GisPart objectsProvider, SelectorController selectorController, ObjectsFinder objectsFinder, ObjectsFactoryFlyweight objectsFactoryFlyweight, EventsManager eventsManager)
        {
            if (gMapAdapter == null) throw new ArgumentNullException(nameof(gMapAdapter));
            if (objectsProvider == null) throw new ArgumentNullException(nameof(objectsProvider));
            if (selectorController == null) throw new ArgumentNullException(nameof(selectorController));
            if (objectsFinder == null) throw new ArgumentNullException(nameof(objectsFinder));
            if (objectsFactoryFlyweight == null) throw new ArgumentNullException(nameof(objectsFactoryFlyweight));
            if (eventsManager == null) throw new ArgumentNullException(nameof(eventsManager));

            _gMapAdapter = gMapAdapter;
            _objectsProvider = objectsProvider;
            _selectorController = selectorController;
            _objectsFinder = objectsFinder;
            _objectsFactoryFlyweight = objectsFactoryFlyweight;
            _eventsManager = eventsManager;
            _displayController = new DisplayController();
            _gisLogger = Logger.Get("Gis");
        }

        public void Dispose()
        {
            // Cancels the running search, then removes every marker from the map. Markers that are
            // not GmapMarkerModel add null to the removal list.
            _findingTokenSource.Cancel();
            var objectsModels = _gMapAdapter.GMapControl.Markers.Select(m => (m as GmapMarkerModel)?.BaseObjectModel).ToList();
            _gMapAdapter.RemoveMarkers(objectsModels);
        }

        /// <summary>
        /// Создание всех доступных объктов
        /// </summary>
        public void CreateAllAvaiableObjects()
        {
            _gMapAdapter.ClearObjects();
            // Converts the provider's data before anything reads ObjectsModels. Afterwards cameras
            // and IO devices are subscribed to the events manager; other object types are not.
            _objectsProvider.ConvertToNewConfig();
            _gisLogger.LogInfo($"Gis created with {_objectsProvider.ObjectsModels.Count} objects");

            foreach (var iBaseGisObject in _objectsProvider.ObjectsModels)
            {
                switch (iBaseGisObject)
                {
                    case ICamAndRecorderModel camera:
                        _eventsManager.Subscribe(camera);
                        break;
                    case IIoDeviceModel ioModel:
                        _eventsManager.Subscribe(ioModel);
                        break;
                }
            }

            var zoom = (int)_gMapAdapter.Zoom;
            var worldPosition = _gMapAdapter.WorldPosition;
            // Uses the current token without replacing it, so a search already running is not
            // cancelled here.
            DisplayObjectWork(zoom, worldPosition, _findingTokenSource.Token);
        }

        /// <summary>
        /// Отображение всех объектов на текущей позиции карты
        /// </summary>
        public void DoDisplayObjects()
        {
            var zoom = (int)_gMapAdapter.Zoom;
            var worldPosition = _gMapAdapter.WorldPosition;

            // A small pan within the threshold keeps the current markers and starts no search.
            if (!NeedToRefreshDisplayObjects(worldPosition, zoom))
                return;
            _findingTokenSource.Cancel();
            _findingTokenSource = new CancellationTokenSource();

            DisplayObjectWork(zoom, worldPosition, _findingTokenSource.Token);
        }

        /// <summary>
        /// Because this is async void, callers do not wait, and only TaskCanceledException is
        /// caught. The last zoom and position are recorded before the await, so the next threshold
        /// check compares with the newest request rather than the last completed one.
        /// </summary>
        private async void DisplayObjectWork(int zoom, WorldPoint worldPosition, CancellationToken cancellationToken)
        {
            _lastZoom = zoom;
            _lastDisplayWorldPosition = worldPosition;

            try
            {
                var objectsModels = _objectsProvider.ObjectsModels;
                var mapObjectModels = _gMapAdapter.GMapControl.Markers.Select(m => (m as GmapMarkerModel)?.BaseObjectModel).ToList();
                var displayResult = await _displayController.FindObjectsToDisplayAsync(mapObjectModels, objectsModels, worldPosition, zoom, cancellationToken);
                // A search cancelled after it finished still returns a result. This check drops
                // that result so that an older view cannot overwrite a newer one.
                if (!cancellationToken.IsCancellationRequested)
                    RefreshDisplayObjectsOnMap(displayResult);
            }
            catch (TaskCanceledException)
            {
            }
        }

        private bool NeedToRefreshDisplayObjects(WorldPoint worldPosition, int zoom)
        {
            // Both thresholds are multiplied by the zoom-dependent coefficient. For example, with
            // a coefficient of 2, a latitude change above 0.003 or a longitude change above 0.007
            // triggers a refresh, and any zoom change always does.
            const double deltaValue = 0.0015;
            const double deltaValue2 = 0.0035;
            var magic = DisplaySettings.GetMagicCof(zoom);

            var deltaLat = Math.Abs(worldPosition.Latitude - _lastDisplayWorldPosition.Latitude);
            var deltaLon = Math.Abs(worldPosition.Longtitude - _lastDisplayWorldPosition.Longtitude);
            return deltaLat > deltaValue * magic || deltaLon > deltaValue2 * magic || zoom != _lastZoom;
        }

        private void RefreshDisplayObjectsOnMap(DisplayResult displayResult)
        {
            _gMapAdapter.RemoveMarkers(displayResult.ObjectsToDelete);
            foreach (var modelToRemove in displayResult.ObjectsToDelete)
            {
                // Each model goes back to the factory chosen by its runtime type, the same lookup
                // PlaceOnMap uses to create it.
                _objectsFactoryFlyweight.GetFactory(modelToRemove.GetType()).Release(modelToRemove);
            }

            foreach (var modelToAdd in displayResult.ObjectsToCreate)
            {
                PlaceOnMap(modelToAdd);
            }
        }

        private void PlaceOnMap(IBaseGisObject baseObjectModel)
        {
            var objectUi = _objectsFactoryFlyweight.GetFactory(baseObjectModel.GetType()).Create(baseObjectModel);
            _gMapAdapter.PlaceObjectOnMapAsGlobal(objectUi);
        }

        /// <summary>
        /// Asks each stored object in list order and returns the first non-null
        /// GetSimilarBaseObjectModel result, or null when none matches.
        /// </summary>
        public IBaseGisObject TakeSimilarObject(IBaseGisObject baseObjectModel)
        {
            IBaseGisObject result = null;
            foreach (var model in _objectsProvider.ObjectsModels)
            {
                result = model.GetSimilarBaseObjectModel(baseObjectModel);
                if (result != null)
                    break;
            }
            return result;
        }

        public void CreateAndPlaceOnMap(IBaseGisObject baseObjectModel)
        {
            _gisLogger.LogInfo($"Create object. {baseObjectModel.GetObjectText()}");
            // The object is added and placed directly, without the display search, so it shows
            // regardless of the current zoom or position.
            _objectsProvider.ObjectsModels.Add(baseObjectModel);
            PlaceOnMap(baseObjectModel);
        }

        public void FocusOnObject(Guid objectId)
        {
            var findResult = _objectsFinder.Find(objectId);
            if (!findResult.IsFounded)
            {
                McMessageBox.Show(null, Localization.Strings.GUI.GIS.MainView.DeviceIsNotOnMapWarning, Localization.Strings.Configurator.PlansImageEditor.MsgAttention);
                return;
            }

            _gMapAdapter.WorldPosition = findResult.BaseObjectModel.Location.WorldPoint;
            // Centres on the object at a fixed zoom of 18, then selects it. An unknown id shows a
            // warning and changes nothing.
            _gMapAdapter.Zoom = 18;
            _selectorController.ChangeSelected(findResult.BaseObjectModel);
        }

        public IBaseGisObject FindObject(Guid id)
        {
            var result = _objectsFinder.Find(id);
            return result.IsFounded ? result.BaseObjectModel : null;
        }

        public void RemoveAllObjects()
        {
            _gMapAdapter.ClearObjects();
            _objectsProvider.ObjectsModels.Clear();
        }

        public void DeleteObject(IBaseGisObject baseObjectModel)
        {
            RemoveObjectAndMarker(baseObjectModel);
            // Selection is cleared even when the object was not in the list or was not the
            // selected one.
            _selectorController.ClearSelection();
        }

        private void RemoveObjectAndMarker(IBaseGisObject baseObjectModel)
        {
            // Objects are matched by GisBaseObjectGuid, not by reference. An unknown guid does
            // nothing, and Single throws if the list holds the guid more than once.
            if (!_objectsProvider.ObjectsModels.Any(o => o.GisBaseObjectGuid.Equals(baseObjectModel.GisBaseObjectGuid)))
                return;

            _gisLogger.LogInfo($"Remove object. {baseObjectModel.GetObjectText()}");

            var singleModel = _objectsProvider.ObjectsModels.Single(o => o.GisBaseObjectGuid.Equals(baseObjectModel.GisBaseObjectGuid));
            _objectsProvider.ObjectsModels.Remove(singleModel);
            _gMapAdapter.RemoveMarker(singleModel);
            _objectsFactoryFlyweight.GetFactory(singleModel.GetType()).Release(singleModel);
        }
    }
}
