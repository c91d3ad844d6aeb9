namespace Gardalor.GUI
{
    public interface IGuiScreensInteractionController
    {
    }
}
