/*
 * Groups the drawing surface, the canvas for controls, plugin settings, the menu action and
 * keyboard hooks, and both viewers into one internal object of public fields.
 */
using System.Windows.Controls;

using Gardalor.VideoItemsBase;

namespace Gardalor.GUI
{
	internal class VisualizerParams
	{
		public IDrawingPanel DrawingPanel;

		// Canvas на котором размещаются контроллы
		public Canvas ControlsContrainer;
		public PluginVisualizerParams PluginVisualizerParams;
		public RegisterPluginMenuActionHandler AddMenuActionHandler;

		public IKeyboardListener KeyboardListener;

		public VideoViewer VideoViewer;
		public VideoFrameViewer VideoFrameViewer;
	}
}
