/*
 * Backs the map-provider picker. The view model offers a fixed list of providers and passes the
 * chosen one to GisMapProviderController, which stores it in the config and raises its change
 * event.
 */
using Gardalor.Gis.Primitives.Serializable;
using System.Collections.Generic;
using GUISDK.Helpers;

namespace Gardalor.GUI.GIS.MapProvider
{
    /// <summary>
    /// Interaction logic for MapProviderSelector.xaml
    /// </summary>
    public partial class MapProviderSelector
    {
        public MapProviderSelector()
        {
            InitializeComponent();
        }
    }

    public class MapProviderSelectorVm : BaseViewModel
    {
        private readonly GisMapProviderController _gisMapProviderController;

        public MapProviderSelectorVm(GisMapProviderController gisMapProviderController)
        {
            _gisMapProviderController = gisMapProviderController;
            // Only these two providers can be picked, whatever other values GisMapProvider
            // defines.
            GisMapProviders = new List<GisMapProvider>
            {
                GisMapProvider.Google,
                GisMapProvider.Yandex
            };

            // This assignment goes through the property setter. Constructing the view model
            // therefore writes the stored provider back to the controller and raises
            // GisMapProviderChanged once with the unchanged value.
            SelectedGisMapProvider = _gisMapProviderController.GetGisMapProvider();
        }

        public List<GisMapProvider> GisMapProviders
        {
            get { return NotifyPropertyGet(() => GisMapProviders); }
            set { NotifyPropertySet(() => GisMapProviders, value); }
        }

        public GisMapProvider SelectedGisMapProvider
        {
            get { return NotifyPropertyGet(() => SelectedGisMapProvider); }
            set
            {
                NotifyPropertySet(() => SelectedGisMapProvider, value);
                // The setter has no change check of its own, so the controller is called after the
                // notification on every set.
                _gisMapProviderController?.SetGisMapProvider(value);
            }
        }
    }
}
