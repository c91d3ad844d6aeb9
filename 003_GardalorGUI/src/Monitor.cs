/*
 * Callback taking coordinates, a videowall monitor view model and a remote-monitor flag.
 */
namespace Gardalor.GUI
{
  using Gardalor.GUI.Videowall;

  internal delegate void SetMouse( int x, int y, VideowallMonitorVm client, bool isMouseOnRemoteMonitor);
}
