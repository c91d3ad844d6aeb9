namespace Gardalor
{
    public interface IAnalyseSystemFabric
    {
        IAviCreator CreateAviCreator();

        IMjpegCreator CreateMjpegCreator();

        IAnalyseSystem CreateAnalyseSystem();
    }
}
