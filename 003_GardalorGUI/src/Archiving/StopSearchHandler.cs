namespace Gardalor.Archiving
{
    public delegate void StopSearchHandler(bool nextPageAvailable, int pageNumber);
}
