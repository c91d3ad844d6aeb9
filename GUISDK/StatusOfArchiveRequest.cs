namespace GUISDK
{
    public enum StatusOfArchiveRequest
    {
        ItemsRetrievedSuccessfully,
        NotEnoughItems
    }
}
