/*
 * Declares the host window's operations: activation, sizing and positioning for a monitor and
 * display mode, and a focus attempt whose result is returned as a bool.
 */
using System.Drawing.Design;

namespace Gardalor
{
    /// <summary>
    /// Window of the Client.
    /// </summary>
    public interface IClientWindowHost
    {
        void ActivateWindow();
        void SetWindowSizeVirtualDisplayPositionStyle(int clientCreatedOnMonitor, bool multiMonitoringMode, bool windowedMode, Gardalor.GUI.ClientWindowOptionsProvider clientWindowOptionsProvider);
        bool SetFocusOnMainWindowIfPossible();
    }
}
