namespace Gardalor
{
    public interface IActionHost
    {
    }
}
