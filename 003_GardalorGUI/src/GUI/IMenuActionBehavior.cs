namespace Gardalor.GUI
{
    public interface IMenuActionBehavior
    {
        int GetPlaceIndex();
    }
}
