using System;
using System.Windows.Input;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.Controllers;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.OverlaysProvider;
using Gardalor.GUI.Gis.UIServices.Factory;
using Gardalor.GUI.GIS.MapProvider;
using Gardalor.GUI.GIS.UIServices;
using GUISDK.Helpers;

namespace Gardalor.GUI.Gis.ToolPanel
{
    public sealed class ToolPanelViewModel : BaseViewModel, IDisposable
    {
        private readonly IGMapAdapter _gmapAdapter;
        private readonly SelectorController _selectorController;
        private readonly UiEventsProxy _uiEventsProxy;

        public ToolPanelViewModel(
            IGMapAdapter gmapAdapter,
            IOverlaysProvider overlaysProvider,
            IOverlaysController overlaysController,
            IContentPermissionsProvider contentPermissionsProvider,
            SelectorController selectorController,
            UiEventsProxy uiEventsProxy,
            ObjectsController objectsController,
            GisMapProviderController gisMapProviderController)
        {
            _gmapAdapter = gmapAdapter ?? throw new ArgumentNullException(nameof(gmapAdapter));
            _selectorController = selectorController ?? throw new ArgumentNullException(nameof(selectorController));
            _uiEventsProxy = uiEventsProxy ?? throw new ArgumentNullException(nameof(uiEventsProxy));

            ZoomInCommand = new RelayCommand(o => _gmapAdapter.Zoom += 1.0);
            ZoomOutCommand = new RelayCommand(o => _gmapAdapter.Zoom -= 1.0);
            ClearSelectionCommand = new RelayCommand(o => _selectorController.ClearSelection());
            OpenCamerasInGridCommand = new RelayCommand(o => _uiEventsProxy.OnOpenSelectedCamerasInGrid(true));
        }

        public ICommand ZoomInCommand { get; }

        public ICommand ZoomOutCommand { get; }

        public ICommand ClearSelectionCommand { get; }

        public ICommand OpenCamerasInGridCommand { get; }

        public void Dispose()
        {
        }
    }
}
