namespace Gardalor.Search
{
    public interface ISearchResult
    {
    }
}
