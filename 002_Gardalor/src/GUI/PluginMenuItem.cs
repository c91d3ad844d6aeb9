/*
 * WPF MenuItem subclass that adds nothing, giving plugins a distinct menu item type.
 */
using System.Windows.Controls;

namespace Gardalor.GUI
{
    public class PluginMenuItem : MenuItem
    {
    }
}
