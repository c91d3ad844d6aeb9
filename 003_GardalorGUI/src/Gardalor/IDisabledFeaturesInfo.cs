namespace Gardalor
{
    public interface IDisabledFeaturesInfo
    {
        bool IsPaidGisFeature();
    }
}
