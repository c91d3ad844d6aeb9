/*
 * A WPF menu item that adds one settable flag, IsVisibleOnlyinConfigurator.
 */
namespace Gardalor.GUI.GIS.ChannelsSelector {
    class GisContextMenuItem : System.Windows.Controls.MenuItem{
        public bool IsVisibleOnlyinConfigurator { get; set; }
    }
}
