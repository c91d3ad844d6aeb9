using System;
using Gardalor.GUI.Gis.ChannelsSelector;
using Gardalor.GUI.Gis.MainView;
using Gardalor.GUI.Gis.OverlaysSelector;
using Gardalor.GUI.Gis.ToolPanel;
using GUISDK;

namespace Gardalor.GUI
{
    public partial class GisViewer : ICloseableContent
    {
        public GisViewer()
        {
            InitializeComponent();
        }

        public event Action Closed;

        /// <summary>
        /// Disposes the GIS and tool panel view models when they have the expected types. It then
        /// clears every data context, so the views no longer hold the view models that GisButton
        /// set up.
        /// </summary>
        public void Dispose()
        {
            (GisView.DataContext as GisViewModel)?.Dispose();
            (ToolPanel.DataContext as ToolPanelViewModel)?.Dispose();
            GisView.DataContext = null;
            ToolPanel.DataContext = null;
            ChannelsView.DataContext = null;
            OverlaysSelector.OverlaysSelector.DataContext = null;
            OverlaysSelector.DataContext = null;
        }

        public bool TryClose()
        {
            // Closing is never refused.
            return true;
        }
    }
}
