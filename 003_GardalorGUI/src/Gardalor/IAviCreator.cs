namespace Gardalor
{
    public interface IAviCreator
    {
    }
}
