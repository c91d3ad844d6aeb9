namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// Converts coordinates of the analysis library (0..LibCrdMax across the frame) to the
    /// interface's pixels.
    /// </summary>
    public static class EventAlertCrdConvertor
    {
        public const int LibCrdMax = 65000;

        public static double ConvertLibToIfaceCrd(int libCrd, double size)
        {
            return libCrd * size / LibCrdMax;
        }
    }
}
