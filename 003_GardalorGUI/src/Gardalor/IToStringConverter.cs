namespace Gardalor
{
    public interface IToStringConverter
    {
    }
}
