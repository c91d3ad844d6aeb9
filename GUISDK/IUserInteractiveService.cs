namespace GUISDK
{
    public interface IUserInteractiveService
    {
        void ShowInfo(string message);
    }
}
