namespace Gardalor.GUI
{
    public class DebugVisualizationParams
    {
        public bool EnableHighIppScaleQuality { get; set; }
    }
}
