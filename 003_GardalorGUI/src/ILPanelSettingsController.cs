/*
 * Declares a settings entry with icon geometry, description text and a show action.
 */
using System.Windows.Media;

namespace Gardalor.GUI
{
    interface ILPanelSettingsController
    {
        PathGeometry SettingsIcon { get; }
        string SettingsDescription { get; }
        void ShowSettings();
    }
}
