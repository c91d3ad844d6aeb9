namespace Gardalor.GUI
{
    public interface ICloudUrlHolder
    {
        string GetCloudServerUrl();
    }
}
