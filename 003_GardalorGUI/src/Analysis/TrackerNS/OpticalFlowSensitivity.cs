namespace Gardalor.Analysis.TrackerNS
{
    public enum OpticalFlowSensitivity
    {
        TotalControl,
        High,
        Medium,
        Low,
        Experimental
    }
}
