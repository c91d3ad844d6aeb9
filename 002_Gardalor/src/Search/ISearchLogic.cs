namespace Gardalor.Search
{
    public interface ISearchLogic
    {
    }
}
