namespace Gardalor.GUI
{
    public class DebugParams
    {
        public static DebugParams Instance { get; } = new DebugParams();

        public DebugVisualizationParams DebugVisualizationParams { get; } = new DebugVisualizationParams();
    }
}
