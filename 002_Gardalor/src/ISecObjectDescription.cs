namespace Gardalor
{
    public interface ISecObjectDescription
    {
    }
}
