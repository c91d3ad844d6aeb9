/*
 * Declares one routed command, named SaveJpegPlan, that views can bind handlers to.
 */
using System.Windows.Input;

namespace Gardalor.GUI.PlansViewer
{
	public static class PlanViewerCommands
	{
		public static RoutedCommand SaveJpegPlanCommand = new RoutedCommand("SaveJpegPlan", typeof (PlanViewerCommands));
	}
}
